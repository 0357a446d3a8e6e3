/*
 * Implements "懒月": at the end of this player's action, if the player's field is empty and the hand
 * is not, one random hand card is placed on the Field.
 */
using UnityEngine;
using MyCore;

namespace MyCardCore
{
    //我方手帕到场上
    class PowerMyHandToField:Power
    {
        protected override void AlwaysPower(EventData data)
        {
            base.AlwaysPower(data);
            MyFieldEmpty(data);
        }
        void MyFieldEmpty(EventData data)
        {
            if (!data.JudgeGameEvent(E_GameEvent.ActEnd, m_Player))
            {
                return;
            }
            if (!m_NowPowerName.ContainsMany("懒月"))
            {
                return;
            }

            //判断我方是否场上为空
            if (m_PlayerEntity.m_DicCard[E_CardPos.Field].Count > 0)
            {
                return;
            }
            var handList = m_PlayerEntity.m_DicCard[E_CardPos.Hand];
            if (handList.Count == 0)
            {
                return;
            }

            EventData eventData = new EventData { m_MsgPos = E_MsgPos.Actor, m_Text = m_NowPowerName, m_BoolValue = true };
            eventData.Actor.Add(m_Card);
            SendEventOnlyView(eventData);

            SendChangePos(handList.GetRandomOne(),E_CardPos.Field);
        }
    }
}
