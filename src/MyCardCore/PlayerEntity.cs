/*
 * Holds one player's side of a match: the card lists for the Group, Death, Field and Hand
 * positions, the player card and its powers, and counters whose setters broadcast every change.
 * The constructor only stores the game system, so Init must run before anything else. Init builds
 * the four lists from the init data, resets the counters, attaches the player card's powers plus
 * the base player power, and shows the player card arriving on the field. SendEvent passes each
 * event to the field cards first and then to the player's own handling. JudgeLose checks the
 * counters and card counts against the loss limit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MyCardCore
{
    public class PlayerEntity : GameBase
    {
        public PlayerInitData m_InitData;
        public CardEntity m_PlayerCard;

        /// <summary>
        /// Loss threshold for JudgeLose. Set it through LoseCount so that each change is broadcast.
        /// </summary>
        private int m_LoseCount;

        /// <summary>
        /// Maps each position to the ordered list of this player's cards there. Init creates all
        /// four keys, so indexing by Group, Death, Field or Hand is valid after Init.
        /// </summary>
        public Dictionary<E_CardPos, List<CardEntity>> m_DicCard;

        private int m_Level; //点数之和
        private int m_FieldLevelSum; //点数之和
        private int m_DrawNum;    //机遇次数
        private int m_Atk; //攻击力
        private int m_PowerCool;   //技能冷却

        public PlayerActInfo m_PlayerActInfo;
        /// <summary>
        /// Stores only the system reference. The card dictionary, the player card and the action
        /// info stay null until Init runs.
        /// </summary>
        public PlayerEntity(GameSystem sys)
        {
            this.m_System = sys;
        }

        public void Init(PlayerInitData init,E_Player player)
        {
            m_InitData = init;
            this.m_Player = player;

            m_PlayerActInfo = new PlayerActInfo();
            //copy卡牌
            m_DicCard = new Dictionary<E_CardPos, List<CardEntity>>();
            List<CardEntity> listCard = new List<CardEntity>();
            // Each card data entry becomes an entity through CreateEntity, with this player passed
            // as owner. The resulting list is the starting Group.
            foreach (CardData cardData in init.ListCardData)
            {
                listCard.Add(cardData.CreateEntity(this));
            }
            m_DicCard[E_CardPos.Group] = listCard;
            m_DicCard[E_CardPos.Death] = new List<CardEntity>();
            m_DicCard[E_CardPos.Field] = new List<CardEntity>();
            m_DicCard[E_CardPos.Hand] = new List<CardEntity>();

            // Values go through the properties rather than the fields, so each starting value is
            // also broadcast through SendValueChange.
            LoseCount = init.LoseCount;
            Level = 0;
            FieldLevelSum = 0;
            Atk = 0;
            DrawNum = 0;

            //播报时处理
            m_PlayerCard = new CardEntity(this.m_Player);
            // The player card's data comes from the init data, and its ListAllPower drives the
            // powers taken below.
            m_PlayerCard.m_Data = init.PlayerCard;

            //增加玩家技能，全部
            foreach (string s in m_PlayerCard.m_Data.ListAllPower)
            {
                // Each power name is resolved to its key through CardDataModel. The ContainsKey
                // check means a key listed twice is taken only once.
                E_Power key = MyCore.Singleton<CardDataModel>.Instance.GetPowerData(s).key;
                if (!m_DicPower.ContainsKey(key))
                {
                    TakePower(key);
                }
            }
            // The base player power is added after all of the card's own powers.
            TakePower<PowerPlayerBase>(E_Power.PlayerBase);
            EventData eventData = new EventData
            {
                m_GameEvent = E_GameEvent.CardPosChange,
                m_Pos = E_CardPos.Field
            };
            eventData.Actor.Add(this.m_PlayerCard);
            eventData.Target.Add(this.m_PlayerCard);
            // Sent only toward the view, to display the player card as placed on the field.
            this.SendEventOnlyView(eventData);
        }

        //玩家发送action到特定卡牌
        public override void SendEvent(EventData data)
        {
            // Iterates over a copy of the field list, so a handler that moves cards into or out of
            // the field does not break the loop. Cards added during dispatch do not receive this
            // event.
            foreach (CardEntity cardEntity in new List<CardEntity>(this.m_DicCard[E_CardPos.Field]))
            {
                cardEntity.SendEvent(data);
            }
            base.SendEvent(data);
        }

        /// <summary>
        /// 判断失败
        /// </summary>
        /// <returns></returns>
        public bool JudgeLose()
        {
            // The limit is exceeded only when a value is strictly greater. For example, with
            // LoseCount 20 a Level of 20 is not a loss, but 21 is.
            if (Level > m_LoseCount || FieldLevelSum > m_LoseCount)
            {
                return true;
            }
            // Running out of cards also loses: Group, Hand and Field must all be empty. Cards in
            // Death are not counted.
            if (m_DicCard[E_CardPos.Group].Count == 0 && m_DicCard[E_CardPos.Hand].Count == 0 && m_DicCard[E_CardPos.Field].Count==0)
            {
                return true;
            }

            return false;
        }

        public void SendPlayerCoolWarning()
        {
            // Feedback sent to the view when a power is blocked because PowerCool is above zero.
            EventData eventData = new EventData() { m_MsgPos = E_MsgPos.PlayerTips,m_Player = m_Player,m_Text="使用失败，技能冷却中" };
            SendEventOnlyView(eventData);
        }

        private void SendValueChange(E_PlayerValue type,int value)
        {
            EventData eventData = new EventData {m_Player = m_Player, m_PlayerValueChange =type , m_IntValue = value };
            // Every counter setter routes through here, so any assignment emits an event, even
            // when the value does not change.
            AllSendEvent(eventData);
        }

        /// <summary>
        /// Compared against LoseCount in JudgeLose, and against FieldLevelSum by the "封号" power.
        /// </summary>
        public int Level
        {
            get
            {
                return m_Level;
            }
            set
            {
                m_Level = value;
                SendValueChange(E_PlayerValue.Level,value);
            }
        }

        public int DrawNum
        {
            get
            {
                return m_DrawNum;
            }
            set
            {
                m_DrawNum = value;
                SendValueChange(E_PlayerValue.DrawNum, value);
            }
        }

        public int FieldLevelSum
        {
            get
            {
                return m_FieldLevelSum;
            }
            set
            {
                m_FieldLevelSum = value;
                SendValueChange(E_PlayerValue.FieldLevelSum, value);
            }
        }
        public int LoseCount
        {
            get
            {
                return m_LoseCount;
            }
            set
            {
                m_LoseCount = value;
                SendValueChange(E_PlayerValue.LoseCount, value);
            }
        }

        public int Atk
        {
            get
            {
                return m_Atk;
            }
            set
            {
                m_Atk = value;
                SendValueChange(E_PlayerValue.Atk, value);
            }
        }

        /// <summary>
        /// "死锁" refuses to run while this is above zero and sets it to 4 after a successful use.
        /// </summary>
        public int PowerCool
        {
            get
            {
                return m_PowerCool;
            }
            set
            {
                m_PowerCool = value;
                SendValueChange(E_PlayerValue.PowerCool, value);
            }
        }
    }
}
