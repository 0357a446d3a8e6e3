/*
 * Handles two used powers that restore life. "炒冷饭" adds 3 life to the first target unless that
 * target has CallVirtual. "充八万" adds 8 life to the power's own card. Both announce to the view,
 * clear the card's Active status and then heal. The first is matched on the event text with
 * ContainsMany, the second on the exact current power name.
 */
using UnityEngine;
using MyCore;

namespace MyCardCore
{
    class PowerAddMyAlive : Power
    {
        protected override void UsePower(EventData data)
        {
            base.UsePower(data);
            AddMyFighterAlive_3(data);
            AddMyAlive_8(data);
        }
        void AddMyFighterAlive_3(EventData data)
        {
            string powerName = data.m_Text;

            if (!powerName.ContainsMany("炒冷饭"))
            {
                return;
            }
            bool isOn = true;

            // Assumes the event carries at least one target.
            if (data.Target[0].TagHave(E_FighterStatus.CallVirtual))
            {
                isOn = false;
            }

            EventData eventData = new EventData { m_MsgPos = E_MsgPos.Actor, m_Text = powerName, m_BoolValue = isOn };
            eventData.Actor.Add(m_Card);
            eventData.Target.Add(data.Target[0]);
            SendEventOnlyView(eventData);

            m_Card.TagRemore(E_FighterStatus.Active);
            // Against a virtual target the action is still spent, and it is announced as failed.
            if (isOn)
            {
                data.Target[0].AddAlive(3);
            }
        }
        void AddMyAlive_8(EventData data)
        {
            if(m_NowPowerName != "充八万")
            {
                return;
            }

            EventData eventData = new EventData { m_MsgPos = E_MsgPos.Actor, m_Text = m_NowPowerName, m_BoolValue = true };
            eventData.Actor.Add(m_Card);
            SendEventOnlyView(eventData);

            m_Card.TagRemore(E_FighterStatus.Active);
            m_Card.AddAlive(8);
        }
    }
}
