/*
 * Implements "死锁" using the player-wide PowerCool counter. While PowerCool is above zero, it only
 * sends a cooldown warning. Otherwise it announces itself, sets PowerCool to 4, unlocks the first
 * target's virtual state and removes that target's Defender status.
 */
using UnityEngine;
using MyCore;

namespace MyCardCore
{
    //力学操控
    class PowerRemoreEnemyStatus : Power
    {
        protected override void UsePower(EventData data)
        {
            base.UsePower(data);
            RemoreDefendAndVirtual(data);
        }

        void RemoreDefendAndVirtual(EventData data)
        {
            string powerName = m_NowPowerName;

            if(!powerName.ContainsMany("死锁"))
            {
                return;
            }

            //播报
            if (m_PlayerEntity.PowerCool > 0)
            {
                m_PlayerEntity.SendPlayerCoolWarning();
                return;
            }
            EventData eventData = new EventData { m_MsgPos = E_MsgPos.Actor, m_Text = m_NowPowerName, m_BoolValue = true };
            eventData.Actor.Add(m_Card);
            eventData.Target.Add(data.Target[0]);
            SendEventOnlyView(eventData);

            // The cooldown is set before the effects are applied.
            m_PlayerEntity.PowerCool = 4;

            data.Target[0].VirtualUnlock();
            data.Target[0].TagRemore(E_FighterStatus.Defender);
        }
    }
}
