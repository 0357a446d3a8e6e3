/*
 * Implements "爆肝": it lowers the first target's life by 4, but never below 1. A CallVirtual target
 * is announced as a failure, and the action is spent either way.
 */
using UnityEngine;
using MyCore;

namespace MyCardCore
{
    class PowerSubEnemyAlive:Power
    {
        protected override void UsePower(EventData data)
        {
            base.UsePower(data);
            BoomLiver(data);
        }

        void BoomLiver(EventData data)
        {
            // Matched on the event text with ContainsMany, not on the current power name.
            string powerName = data.m_Text;

            if (!powerName.ContainsMany("爆肝"))
            {
                return;
            }

            
            bool isOn = true;


            if(data.Target[0].TagHave(E_FighterStatus.CallVirtual))
            {
                isOn = false;
            }

            EventData eventData = new EventData { m_MsgPos = E_MsgPos.Actor, m_Text = powerName, m_BoolValue = isOn };
            eventData.Actor.Add(m_Card);
            eventData.Target.Add(data.Target[0]);
            SendEventOnlyView(eventData);

            m_Card.TagRemore(E_FighterStatus.Active);
            if (isOn)
            {
                // For example, Alive 6 gives 2, because 6 − 4 = 2 > 1. Alive 5 becomes 1, because
                // 1 is not greater than 1. Alive 3 also ends at 1.
                if(data.Target[0].Alive - 4 > 1)
                {
                    data.Target[0].SubAlive(4);
                }
                else
                {
                    data.Target[0].Alive = 1;
                }
            }
        }
    }
}
