/*
 * Implements "养猪": on this player's ActAgain event, it grants one DrawNum if any of the player's
 * field cards has a Level no higher than a tenth of LoseCount.
 */
using UnityEngine;

namespace MyCardCore
{
    //力学操控
    class PowerGetDraw : Power
    {
        protected override void AlwaysPower(EventData data)
        {
            base.AlwaysPower(data);
            if (!data.JudgeGameEvent(E_GameEvent.ActAgain, m_Player))
            {
                return;
            }
            bool isOn = false;
            if (m_NowPowerName == "养猪")
            {
                foreach (CardEntity card in m_PlayerEntity.m_DicCard[E_CardPos.Field])
                {
                    // Uses float division. For example, LoseCount 25 gives 2.5, so a card of Level
                    // 2 qualifies and one of Level 3 does not.
                    if (card.Level <= m_PlayerEntity.LoseCount / 10.0f)
                    {
                        isOn = true;
                        // One qualifying card is enough, and at most one draw is granted per
                        // event.
                        break;
                    }
                }
            }
            else
            {
                return;
            }

            if (isOn)
            {
                EventData eventData = new EventData { m_MsgPos = E_MsgPos.Actor, m_Text = m_NowPowerName, m_BoolValue = true };
                eventData.Actor.Add(m_Card);
                SendEventOnlyView(eventData);

                m_PlayerEntity.DrawNum++;
            }
        }
    }
}
