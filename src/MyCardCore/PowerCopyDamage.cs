/*
 * When its card enters the field, attaches a CopyDamageBackAtk extend whose m_IntValue depends on
 * the power name. "参考" gives 25, "模仿" 50, "抄袭" 75 and "代理" 100. Any other name adds nothing.
 */
using UnityEngine;

namespace MyCardCore
{
    class PowerCopyDamage:Power
    {
        protected override void AlwaysPower(EventData data)
        {
            base.AlwaysPower(data);
            MyAtkLostOnTakeAtk(data);
        }
        void MyAtkLostOnTakeAtk(EventData data)
        {
            // Runs only on the event that adds this very card to the field.
            if (!data.JudgeCardAdd(E_CardPos.Field, m_Card))
            {
                return;
            }
            int value = 0;

            if(m_NowPowerName == "参考")
            {
                value = 25;
            }
            else if( m_NowPowerName == "模仿")
            {
                value = 50;
            }
            else if (m_NowPowerName == "抄袭")
            {
                value = 75;
            }
            else if (m_NowPowerName == "代理")
            {
                value = 100;
            }
            else
            {
                return;
            }

            // The extend carries the power name, so the value stays linked to the power that added
            // it.
            m_Card.AddExtend(new ExtendInfo { m_ExtendType = E_ExtendType.CopyDamageBackAtk, m_PowerName = m_NowPowerName, m_IntValue = value });
        }
    }
}
