/*
 * Always-on power that hands SideExtend a SubAllTypeDamage extend named "掩饰", with value 1, on
 * every event.
 */
using UnityEngine;

namespace MyCardCore
{
    class PowerSubDamage : Power
    {
        protected override void AlwaysPower(EventData data)
        {
            base.AlwaysPower(data);
            SideExtend(data, m_ExSideAllTypeDamage_1);
        }
        ExtendInfo m_ExSideAllTypeDamage_1 = new ExtendInfo
        {
            m_PowerName = "掩饰",
            m_ExtendType = E_ExtendType.SubAllTypeDamage,
            m_IntValue = 1
        };
    }
}
