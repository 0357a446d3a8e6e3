/*
 * Implements "预约": it takes one random card from the opponent's hand and moves it to the Field.
 * The announcement targets the opponent's player card.
 */
using UnityEngine;

namespace MyCardCore
{
    class PowerEnemyHandToField : Power
    {
        protected override void UsePower(EventData data)
        {
            base.UsePower(data);
            Appointment(data);
        }
        void Appointment(EventData data)
        {
            string powerName = data.m_Text;
            if (powerName == "预约")
            {
                EventData eventData = new EventData { m_MsgPos = E_MsgPos.Actor, m_Text = powerName, m_BoolValue = true };
                eventData.Actor.Add(m_Card);
                eventData.Target.Add(EnemyPlayerEntity.m_PlayerCard);
                SendEventOnlyView(eventData);

                m_Card.TagRemore(E_FighterStatus.Active);
                // The opponent is found from the owner of the acting card.
                E_Player targetPlayer = m_System.GetInversePlayer(m_Card.m_Player);

                var handList = m_System.m_DicPlayerEntity[targetPlayer].m_DicCard[E_CardPos.Hand];
                
                // With an empty hand the power is still announced and Active is still spent. Only
                // the move is skipped.
                if (handList.Count == 0)
                {
                    return;
                }

                // The integer Random.Range excludes its maximum, so index ranges from 0 to Count −
                // 1.
                int index = Random.Range(0, handList.Count);

                SendChangePos(handList[index], E_CardPos.Field);
            }
        }
    }
}
