/*
 * Implements "感染非气": while its card is on the field, the card is listed in the system's
 * m_ListEnemyNoProbability. The card is added when it enters the field and removed when it leaves.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MyCardCore
{
    //概率操控
    class PowerProbabilityControl : Power
    {
        protected override void AlwaysPower(EventData data)
        {
            base.AlwaysPower(data);
            if (m_NowPowerName != "感染非气")
            {
                return;
            }

            if (data.JudgeCardAdd(E_CardPos.Field,m_Card))
            {
                // The entry and exit checks keep the list matched to the card's presence on the
                // field.
                m_System.m_ProbabilityControl.m_ListEnemyNoProbability.Add(m_Card);
                return;
            }
            else if(data.JudgeCardRemore(E_CardPos.Field, m_Card))
            {
                m_System.m_ProbabilityControl.m_ListEnemyNoProbability.Remove(m_Card);
                return;
            }
        }
    }
}
