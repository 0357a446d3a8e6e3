/*
 * Always-on reaction to an opponent card gaining Active, which may strip that status again. "罚企",
 * "乱制裁" and "敏感制裁" succeed with chances of 25, 50 and 75. "制裁" succeeds only when no other field
 * card of that player has a higher Level. Virtual actors and unmatched names are ignored without
 * any announcement.
 */
using UnityEngine;

namespace MyCardCore
{
    //力学操控
    class PowerRemoreEnemyActive : Power
    {
        protected override void AlwaysPower(EventData data)
        {
            base.AlwaysPower(data);
            OnEnemyTakeActive(data);
        }

        void OnEnemyTakeActive(EventData data)
        {
            // Triggers only when Active is added on the opponent's side.
            if (!data.JudgeStatusAdd(E_FighterStatus.Active, m_System.GetInversePlayer(m_Player)))
            {
                return;
            }

            string powerName = m_NowPowerName;
            bool isOn = false;

            bool isPowerOn = true;
            if (data.Actor[0].TagHave(E_FighterStatus.CallVirtual))
            {
                return;
            }

            // For other names isPowerOn becomes false, so nothing is announced.
            if (powerName == "罚企")
            {
                isOn = RandomValue(25);
            }
            else if(powerName == "制裁")
            {
                //没有比我高的情况下
                foreach (CardEntity card in data.Actor[0].PlayerEntity.m_DicCard[E_CardPos.Field])
                {
                    // The acting card itself is skipped when comparing levels.
                    if (card == data.Actor[0])
                    {
                        continue;
                    }
                    // For example, an actor of Level 5 whose teammates are Levels 3 and 5 is
                    // stopped. A teammate of Level 6 makes the power return silently.
                    if(card.Level > data.Actor[0].Level)
                    {
                        return;
                    }
                }
                isOn = true;
            }
            else if (powerName == "乱制裁")
            {
                isOn = RandomValue(50);
            }
            else if (powerName == "敏感制裁")
            {
                isOn = RandomValue(75);
            }
            else
            {
                isPowerOn = false;
            }

            if(!isPowerOn)
            {
                return;
            }

            EventData eventData = new EventData { m_MsgPos = E_MsgPos.Actor, m_Text = powerName, m_BoolValue = isOn };
            eventData.Actor.Add(m_Card);
            eventData.Target.Add(data.Actor[0]);
            SendEventOnlyView(eventData);

            // Failed rolls are still announced, but they leave Active in place.
            if (isOn)
            {
                data.Actor[0].TagRemore(E_FighterStatus.Active);
            }
        }
    }
}
