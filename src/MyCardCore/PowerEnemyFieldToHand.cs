/*
 * Used powers that send the first target to the Hand position. "延迟", "爆满" and "掉线" succeed with
 * chances of 25, 50 and 75 through RandomValue, and only against targets without CallVirtual. "异常"
 * works the other way: it always succeeds, but only against a CallVirtual target. Active is
 * cleared and the result announced before any move happens.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MyCardCore
{
    //对手场上移除
    class PowerEnemyFieldToHand : Power
    {
        protected override void UsePower(EventData data)
        {
            base.UsePower(data);
            LostConnection(data);
        }
        void LostConnection(EventData data)
        {
            string powerName = data.m_Text;
            bool isOn = false;

            // Holds the cards that will actually move. For "异常" against a non-virtual target it
            // stays empty and isOn stays false.
            List<CardEntity> targetList = new List<CardEntity>();

            if (powerName == "延迟")
            {
                targetList.Add(data.Target[0]);
                if (!data.Target[0].TagHave(E_FighterStatus.CallVirtual))
                {
                    isOn = RandomValue(25);
                }
            }
            else if(powerName == "爆满")
            {
                targetList.Add(data.Target[0]);
                if (!data.Target[0].TagHave(E_FighterStatus.CallVirtual))
                {
                    isOn = RandomValue(50);
                }
            }
            else if (powerName == "掉线")
            {
                targetList.Add(data.Target[0]);
                if (!data.Target[0].TagHave(E_FighterStatus.CallVirtual))
                {
                    isOn = RandomValue(75);
                }
            }
            else if (powerName == "异常")
            {
                if (data.Target[0].TagHave(E_FighterStatus.CallVirtual))
                {
                    targetList.Add(data.Target[0]);
                    isOn = true;
                }
            }
            else
            {
                return;
            }

            // Active is cleared before the announcement, even on failure.
            m_Card.TagRemore(E_FighterStatus.Active);
            EventData eventData = new EventData { m_MsgPos = E_MsgPos.Actor, m_Text = powerName, m_BoolValue = isOn };
            eventData.Actor.Add(m_Card);
            // The announcement always names the first target, whether or not it moves.
            eventData.Target.Add(data.Target[0]);
            SendEventOnlyView(eventData);
            if (!isOn)
            {
                return;
            }

            SendChangePos(targetList, E_CardPos.Hand);

        }
    }
}
