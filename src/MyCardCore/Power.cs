/*
 * Base for card, player and system abilities. Init attaches a power to its holder, copies its
 * system and side, and, for card or player holders, collects the passive power names from the card
 * data whose key matches this power. SendEvent always runs ExecuteEvent. Unless the card is
 * virtual, it then runs AlwaysPower once per passive name, and UsePower when this card activates a
 * power. It sets m_NowPowerName before each call so subclasses know which named power is running.
 */
using System;
using System.Collections.Generic;
using MyCore;
using static CardDataModel;

namespace MyCardCore
{
    public abstract class Power : GameBase
    {
        public List<string> m_ListPowerName = new List<string>();
        public PlayerEntity m_PlayerEntity;
        public CardEntity m_Card;

        public virtual void Init(GameBase parent, E_Power pow)
        {
            m_System = parent.m_System;
            m_Player = parent.m_Player;
            // Because of this registration, a power attached by Init alone is reachable through
            // the parent's m_DicPower.
            parent.m_DicPower[pow] = this;

            

            if (parent is CardEntity)
            {
                m_PlayerEntity = (parent as CardEntity).PlayerEntity;
                m_Card = parent as CardEntity;
                foreach (var item in m_Card.m_Data.ListAllPower)//判断有卡牌属性
                {
                    var data = Singleton<CardDataModel>.Instance.GetPowerData(item);
                    // Only untargeted names count as passive here; targeted names arrive through
                    // UsePower, with the name taken from the event's m_Text.
                    if (data.key == pow && data.target == E_PowerTarget.Null)
                    {
                        m_ListPowerName.Add(data.name);
                        
                    }
                }
            }
            else if (parent is PlayerEntity)
            {
                m_PlayerEntity = parent as PlayerEntity;
                // For a player holder, the player card's data supplies the names.
                m_Card = m_PlayerEntity.m_PlayerCard;
                foreach (var item in m_PlayerEntity.m_PlayerCard.m_Data.ListAllPower)//判断有玩家属性
                {
                    var data = Singleton<CardDataModel>.Instance.GetPowerData(item);
                    if (data.key == pow && data.target == E_PowerTarget.Null)
                    {
                        m_ListPowerName.Add(data.name);

                    }
                }
            }
        }
        protected bool RandomValue(int prob)
        {
            // Rolls an integer from 0 to 99 and succeeds when it is below prob, so prob 100 always
            // succeeds and 0 never does. Each listed card from the other side cuts prob by 25 and
            // shows a view message: prob 60 with one such card becomes 35.
            int min = 0;
            int max = 100;

            foreach (var enemy in m_System.m_ProbabilityControl.m_ListEnemyNoProbability)
            {
                if (enemy.m_Player != m_Player)
                {
                    var e = new EventData() { m_MsgPos = E_MsgPos.Actor,m_Text ="感染非气",m_BoolValue =true  };
                    e.Actor.Add(enemy);
                    e.Target.Add(m_Card);
                    SendEventOnlyView(e);
                    prob -= 25;
                }
            }
            return UnityEngine.Random.Range(min ,  max ) < prob;
          
        }

        

        /// <summary>
        /// Resolves the opposing side through GetInversePlayer and throws if that side has no
        /// player.
        /// </summary>
        public PlayerEntity EnemyPlayerEntity { get => m_System.m_DicPlayerEntity[m_System.GetInversePlayer(m_Player)]; }
        public string m_NowPowerName;
        #region  PowerEvent

        public override void SendEvent(EventData data)
        {
            ExecuteEvent(data);

            // Virtual cards still get ExecuteEvent, but none of their named powers run.
            if (m_Card != null && m_Card.m_IsVirtual)//虚空卡牌中断技能
            {
                return;
            }

            //遍历出所有卡牌技能
            foreach (var power in m_ListPowerName)
            {
                m_NowPowerName = power;
                AlwaysPower(data);
            }
            //单独技能
            if (data.JudgeUsePower(m_Card))
            {
                m_NowPowerName = data.m_Text;
                UsePower(data);
            }
               
        }

        protected virtual void ExecuteEvent(EventData data)
        {

        }

        protected virtual void UsePower(EventData data)
        {

        }

        protected virtual void AlwaysPower(EventData data)
        {

        }
        #endregion

        #region PowerUtility
        
        protected void SideExtend(EventData data,ExtendInfo ex)
        {
            // Grants ex to this card's direct neighbours on its side's field, and only for the
            // named power now running. When this card leaves the field, its extend is stripped
            // from every field card. On a field change or FighterMove for this side, cards at
            // index ±1 gain it unless they already have it, and all others lose it. With field
            // [A,B,C,D] and this card as B, A and C gain the extend and D loses it. The same
            // ExtendInfo instance goes to each neighbour.
            if (m_NowPowerName!= ex.m_PowerName)
            {
                return;
            }
            ex.m_Giver = m_Card;
            if (data.JudgeCardRemore(E_CardPos.Field,m_Card))
            {

                foreach (var item in m_PlayerEntity.m_DicCard[E_CardPos.Field])
                {
                    item.RemoreExtend(m_Card, m_NowPowerName);
                }
                return;
            }
            if (data.JudgePosChange(E_CardPos.Field, m_Player)|| data.JudgeGameEvent(E_GameEvent.FighterMove,m_Player) )//如果场上有卡牌进出或者换了卡牌
            {
                var cards = m_PlayerEntity.m_DicCard[E_CardPos.Field];
                int index = cards.IndexOf(m_Card);
                for (int i = 0; i < cards.Count; i++)
                {
                    if (i==index)
                    {
                        continue;
                    }
                    var card = cards[i];
                    if (i == index -1 || i == index +1)
                    {
                        if (card.FindExtend(m_Card, m_NowPowerName) == null)//如果存在就过,
                        {
                            card.AddExtend(ex);
                        }
                    }
                    else//其他的扣除
                    {
                        card.RemoreExtend(m_Card, m_NowPowerName);
                    }
                }
                return;
            }
        }

        #endregion
    }
}
