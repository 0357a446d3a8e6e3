/*
 * Two always-on checks that grant Active status, each returning at once unless the current power
 * name matches. "压迫" reacts to cards entering a field. It gives Active to each entering card that
 * belongs to this player, is not virtual, and lists "赶工" among its powers. "赶工" reacts only to its
 * own card entering the field. It takes Active only when its owner has fewer field cards than the
 * opponent. Both announce to the view before adding the tag.
 */
using UnityEngine;

namespace MyCardCore
{
    //力学操控
    class PowerAddMyActive : Power
    {
        protected override void AlwaysPower(EventData data)
        {
            base.AlwaysPower(data);
            JudgePower_GanGong(data);
            EnemyFieldMore(data);
        }

        //我方场上出现其他卡牌
        void JudgePower_GanGong(EventData data)
        {
            if (m_NowPowerName != "压迫")
            {
                return;
            }

            // Checked without a specific card, so any event that adds cards to a field is
            // considered.
            if (data.JudgeCardAdd(E_CardPos.Field, null))
            {
                //有对方可以主动行动的
                foreach (CardEntity card in data.Actor)
                {
                    // Only this player's real cards qualify, so the opponent's entering cards and
                    // virtual copies are ignored.
                    if (card.m_Player == m_Player && !card.m_IsVirtual)
                    {
                        if (card.m_Data.ListAllPower.Contains("赶工"))//技能特殊规则，没法分卡牌处理
                        {
                            //播报
                            EventData eventData = new EventData { m_MsgPos = E_MsgPos.Actor, m_Text = m_NowPowerName, m_BoolValue = true };
                            eventData.Actor.Add(m_Card);
                            eventData.Target.Add(card);
                            SendEventOnlyView(eventData);

                            card.TagAdd(E_FighterStatus.Active);
                        }
                    }
                }
            }
            else
            {
                return;
            }
        }

        //对方场上数量大于我方数量
        void EnemyFieldMore(EventData data)
        {
            if (m_NowPowerName != "赶工")
            {
                return;
            }

            if (data.JudgeCardAdd(E_CardPos.Field,m_Card))
            {
                //对方场上数量大于我方数量的情况下，拥有主动行动
                if(m_PlayerEntity.m_DicCard[E_CardPos.Field].Count >= EnemyPlayerEntity.m_DicCard[E_CardPos.Field].Count)
                {
                    return;
                }

                //播报
                EventData eventData = new EventData { m_MsgPos = E_MsgPos.Actor, m_Text = m_NowPowerName, m_BoolValue = true };
                eventData.Actor.Add(m_Card);
                SendEventOnlyView(eventData);


                m_Card.TagAdd(E_FighterStatus.Active);
            }
        }
    }
}
