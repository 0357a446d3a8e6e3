/*
 * Implements "骨灰盒": it revives a random card from this player's Death list onto the Field, then
 * sends the acting card itself to Death.
 */
using UnityEngine;

namespace MyCardCore
{
    //我方弃牌堆随机1张到我方场上
    class PowerMyDeathToField : Power
    {
        protected override void UsePower(EventData data)
        {
            base.UsePower(data);
            DeathCall(data);
        }

        void DeathCall(EventData data)
        {
            string powerName = m_NowPowerName;
            if (powerName != "骨灰盒")
            {
                return;
            }
            EventData eventData = new EventData { m_MsgPos = E_MsgPos.Actor, m_Text = powerName, m_BoolValue = true };
            eventData.Actor.Add(m_Card);
            SendEventOnlyView(eventData);

            // Active is cleared and the power announced before the empty check, so an empty Death
            // list still spends the action.
            m_Card.TagRemore(E_FighterStatus.Active);
            var deathList = m_PlayerEntity.m_DicCard[E_CardPos.Death];
            if (deathList.Count == 0)
            {
                return;
            }
            // Writes the field directly, so no level-change broadcast goes through a property
            // here.
            m_Card.m_Level = 0;
            SendChangePos(deathList[Random.Range(0,deathList.Count)],E_CardPos.Field);
            // The revived card moves first, then the acting card is sacrificed.
            SendChangePos(m_Card, E_CardPos.Death);
        }
    }
}
