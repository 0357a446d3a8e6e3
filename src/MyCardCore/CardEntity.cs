/*
 * A card instance in a match, built from shared CardData, whose live stats, status tags, area and
 * granted extends change during play. Setting Atk, Life, Alive or Level through the properties
 * queues a value-change event for the view and dispatches it to the GameSystem. DataReset writes
 * the backing fields directly, so a reset raises no events. Powers are created from the data's
 * power names through GameBase.TakePower, and tags and extends are kept here for powers to query.
 * The equality operators treat two player cards of the same side as equal.
 */
using MyCore;
using System;
using System.Collections.Generic;

namespace MyCardCore
{
    //星级与天赋都是卡牌属性
    public class CardEntity : GameBase
    {
        /// <summary>
        /// Shared configuration; DataReset and VirtualUnlock restore stats from it.
        /// </summary>
        public CardData m_Data; // 卡牌基本信息配置
        private int m_Atk;
        public int Atk
        {
            get { return m_Atk; }
            set
            {
                m_Atk = value;
                SendValueChange(E_FighterValue.Atk, value);
            }
        }
        private int m_Life;
        public int Life
        {
            get { return m_Life; }
            set
            {
                m_Life = value;
                SendValueChange(E_FighterValue.Life, value);
            }
        }
        private int m_Alive;
        public int Alive
        {
            get { return m_Alive; }
            set
            {
                m_Alive = value;
                SendValueChange(E_FighterValue.Alive, value);
            }
        }
        public int m_Level;
        public int Level
        {
            get { return m_Level; }
            set
            {
                m_Level = value;
                SendValueChange(E_FighterValue.Level, value);
            }
        }


        public E_CardPos m_Pos;    // 当前卡牌区域
        /// <summary>
        /// Resolved on each access by looking this card's side up in the system's player
        /// dictionary, so it throws if that side is not registered.
        /// </summary>
        public PlayerEntity PlayerEntity { get { return m_System.m_DicPlayerEntity[m_Player]; } }



        /// <summary>
        /// Status tags without duplicates; TagAdd and TagRemore keep it so.
        /// </summary>
        public List<E_FighterStatus> m_ListStatus = new List<E_FighterStatus>();

       /// <summary>
       /// Extends granted to this card by other cards' powers, grouped by type; several entries of
       /// one type may coexist.
       /// </summary>
       public Dictionary<E_ExtendType, List<ExtendInfo>> m_DicExtend = new Dictionary<E_ExtendType, List<ExtendInfo>>();//扩展

       public bool m_IsPlayer;
       private bool m_IsHideView;
       public bool IsHideView { get => m_IsVirtual; }
       public bool m_IsVirtual;
       public void UpdateViewStatus()
       {
           // Sent only to the view queue, so no power reacts to it.
           EventData data = new EventData() { m_GameEvent = E_GameEvent.HideFighter, m_Player = m_Player, m_BoolValue = m_IsHideView };
           data.Actor.Add(this);
           SendEventOnlyView(data);
       }
       private void SendValueChange(E_FighterValue type,int value)
        {
            // Each stat change is both queued for the view and dispatched to every power through
            // the system.
            var e =new EventData() { m_Player = m_Player, m_FighterValueChange = type, m_IntValue = value };
            e.Actor.Add(this);
            AllSendEvent(e);
        }
        public CardEntity(E_Player cardFrom)
        {
            // Constructor for a side's player card: it flags the card as a player card so equality
            // compares by side, and it sets no data or system.
            m_Player = cardFrom;
            m_IsPlayer = true;
        }
        // 构造函数，初始化卡牌实例
        public CardEntity(PlayerEntity player, CardData cardData)
        {
            m_Data = cardData;
            // Starts in the Group area and takes its side and system from the owner; DataReset
            // then fills stats and powers.
            m_Pos = E_CardPos.Group;
            m_Player = player.m_Player;
            m_System = player.m_System;
            DataReset();
        }
      
        public void DataReset()
        {
            // Backing fields rather than properties, so a reset raises no value-change events.
            m_Atk = m_Data.Atk;
            m_Life = m_Data.Life;
            m_Alive = m_Data.Alive;
            m_Level = m_Data.Level;


            m_IsHideView = false; m_IsVirtual = false;
            m_ListStatus.Clear();
            m_DicExtend.Clear();
            PowerReset();
        }

        public void PowerReset()
        {
            // Rebuilds powers with one Power per distinct E_Power key, since several power names
            // can share a key, and then adds FighterBase. The lookup expects every name to
            // resolve, which CardData's constructor ensures by keeping only resolved names.
            m_DicPower.Clear();
            foreach (var item in m_Data.ListAllPower)//解析技能
            {
                var pow = Singleton<CardDataModel>.Instance.GetPowerData(item).key;
                if (!m_DicPower.ContainsKey(pow))
                {
                    TakePower(pow);
                }
            }
            TakePower<PowerFighterBase>(E_Power.FighterBase);
        }
        
            // 增加活力（不超过生命上限）
        public void AddAlive(int value)
        {
            // Negative values are handed to SubAlive, e.g. AddAlive(-3) subtracts 3.
            if (value<0)//负数则扣血
            {
                SubAlive(-value);
                return;
            }
            // Healing is capped at Life: with Life 10, Alive 8 and value 5, Alive becomes 10. If
            // Alive already exceeds Life, nothing changes. Each path assigns Alive at most once,
            // so at most one value-change event goes out.
            if (Alive > Life)
            {
                return;
            }
            if(Alive+value>Life)
            {
                Alive = Life;
                return;
            }
            Alive += value;
            
        }
        // 减少活力
        public void SubAlive(int value)
        {
            // No floor at zero is applied here.
            Alive -= value;
        }

        public void TagAdd(E_FighterStatus tag)
        {
            // Events go out only when the tag set actually changes.
            if (m_ListStatus.Contains(tag)) return;
            m_ListStatus.Add(tag);
            EventData data = new EventData() { m_GameEvent = E_GameEvent.TagAdd, m_Status = tag,m_Player=m_Player };
            data.Actor.Add(this);
            AllSendEvent(data);
        }

        public void TagRemore(E_FighterStatus tag)
        {
            if (!m_ListStatus.Contains(tag)) return;
            m_ListStatus.Remove(tag);
            EventData data = new EventData() { m_GameEvent = E_GameEvent.TagRemore, m_Status = tag, m_Player = m_Player };
            data.Actor.Add(this);
            AllSendEvent(data);
        }
        public bool TagHave(E_FighterStatus tag)
        {
            return m_ListStatus.Contains(tag);
        }

        public void VirtualUnlock()
        {
            // Acts only on cards carrying CallVirtual. It clears the virtual state, refreshes the
            // view and restores Level from data, which raises a Level event. It then dispatches to
            // the powers a CardPosChange for the card's current area whose Target is every card in
            // that area. Because Target contains the card, JudgeCardAdd reads it as the card
            // entering that area; this event is not queued for the view.
            if (!TagHave(E_FighterStatus.CallVirtual))
            {
                return;
            }
            TagRemore(E_FighterStatus.CallVirtual);
            m_IsVirtual = false;
            UpdateViewStatus();
            Level = m_Data.Level;
            var data = new EventData() { m_GameEvent =  E_GameEvent.CardPosChange , m_Player =m_Player ,m_Pos =m_Pos};
            data.Actor.Add(this);
            data.Target.AddRange(PlayerEntity.m_DicCard[m_Pos]);
            m_System.SendEvent(data);
        }

        public static bool operator ==(CardEntity c1, CardEntity c2)
        {
            // Player cards of the same side compare equal even as distinct objects. All other
            // pairs, nulls included, compare by reference. This also governs checks such as
            // JudgeUsePower and FindExtend's giver match.
            if (!ReferenceEquals(c1, null) && !ReferenceEquals(c2, null) && c1.m_IsPlayer && c2.m_IsPlayer)//如果都是玩家,就判断是不是同一玩家
            {
                return c1.m_Player == c2.m_Player;
            }
            return ReferenceEquals(c1, c2);
        }
        public static bool operator !=(CardEntity c1, CardEntity c2)
        {
            if (!ReferenceEquals(c1, null) && !ReferenceEquals(c2, null) && c1.m_IsPlayer && c2.m_IsPlayer)//如果都是玩家,就判断是不是同一玩家
            {
                return !(c1.m_Player == c2.m_Player);
            }
            return !ReferenceEquals(c1, c2);
        }


        public void AddExtend(ExtendInfo ex)
        {
            if (!m_DicExtend.ContainsKey(ex.m_ExtendType))
            {
                m_DicExtend[ex.m_ExtendType] = new List<ExtendInfo>();
            }
            m_DicExtend[ex.m_ExtendType].Add(ex);
        }
        public ExtendInfo FindExtend(CardEntity giver, string powName)
        {
            // Searches every extend type and returns the first entry from the given giver and
            // power name, or null.
            foreach (var item in m_DicExtend.Values)
            {
                foreach (var item2 in item)
                {
                    if (item2.m_Giver == giver && item2.m_PowerName == powName)
                    {
                        return item2;
                    }
                }
            }
            return null;
        }
        public void RemoreExtend(CardEntity giver, string powName)
        {
            // Removes only the first matching entry and stops, so duplicates from the same giver
            // and power need repeated calls.
            foreach (var item in m_DicExtend.Values)
            {
                for (int i = 0; i < item.Count; i++)
                {
                    var pw = item[i];
                    if (pw.m_Giver == giver && pw.m_PowerName == powName)
                    {
                        item.RemoveAt(i);
                        return;
                    }
                }
            }
        }
        public bool JudgeExtend(E_ExtendType ex)
        {
            // True only when the type has at least one entry; an emptied list counts as absent.
            return m_DicExtend.ContainsKey(ex) && m_DicExtend[ex].Count > 0;
        }

    }


    /// <summary>
    /// One effect granted by a giver card's named power. SideExtend and RemoreExtend identify an
    /// entry by its giver and power name.
    /// </summary>
    public class ExtendInfo
    {
        public CardEntity m_Giver;
        public string m_PowerName;
        public E_ExtendType m_ExtendType;
        public int m_IntValue;
        public bool m_BoolValue;
    }


}
