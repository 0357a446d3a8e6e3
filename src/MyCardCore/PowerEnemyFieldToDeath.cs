/*
 * Implements "劝退": it moves the first target to Death when that target is not virtual and this
 * card's Level is at least twice the target's Level. Any other name returns before anything is
 * announced.
 */
using UnityEngine;

namespace MyCardCore
{
    //对方场上移除
    class PowerEnemyFieldToDeath : Power
    {
        protected override void UsePower(EventData data)
        {
            base.UsePower(data);
            EnemyFieldToDeath(data);
        }

        void EnemyFieldToDeath(EventData data)
        {
            string powerName = m_NowPowerName;
            bool isOn = false;

            if (powerName == "劝退")
            {
                if (!data.Target[0].TagHave(E_FighterStatus.CallVirtual))
                {
                    // For example, Level 6 against a target of Level 3 succeeds, because 6 ≥ 6.
                    // Against a target of Level 4 it needs Level 8.
                    isOn = m_Card.Level >= data.Target[0].Level * 2;
                }
            }
            else
            {
                return;
            }
            EventData eventData = new EventData { m_MsgPos = E_MsgPos.Actor, m_Text = powerName, m_BoolValue = isOn };
            eventData.Actor.Add(m_Card);
            eventData.Target.Add(data.Target[0]);
            SendEventOnlyView(eventData);

            // Active is spent whether or not the removal succeeds.
            m_Card.TagRemore(E_FighterStatus.Active);

            if (!isOn)
            {
                return;
            }


            SendChangePos(data.Target[0], E_CardPos.Death);

        }
    }
}
