/*
 * Always-on power that hands SideExtend a GetDamage extend named "咩锅" on every event.
 */
using UnityEngine;

namespace MyCardCore
{
    class PowerGetDamage : Power
    {
        protected override void AlwaysPower(EventData data)
        {
            base.AlwaysPower(data);
            SideExtend(data, m_ExGetSideDamage);
        }
        /// <summary>
        /// A field initializer, so each power object keeps its own extend instance.
        /// </summary>
        ExtendInfo m_ExGetSideDamage = new ExtendInfo
        {
            m_PowerName = "咩锅",
            m_ExtendType = E_ExtendType.GetDamage
        };
    }
}
