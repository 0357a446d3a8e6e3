/*
 * Used powers that take a random card from the opponent's hand into this player's Hand. "日常骗氪",
 * "节日骗氪", "春节骗氪" and "暗改骗氪" succeed with chances of 25, 50, 75 and 100 through RandomValue. Active
 * is spent and the attempt announced before the roll's result is applied.
 */
using UnityEngine;

namespace MyCardCore
{
    //随机获取对手1张手牌
    class PowerGetEnemyHand : Power
    {
        protected override void UsePower(EventData data)
        {
            base.UsePower(data);
            CheatMoney(data);
        }

        void CheatMoney(EventData data)
        {
            string powerName = data.m_Text;
            bool isOn = false;
            if(powerName == "日常骗氪")
            {
                isOn = RandomValue(25);
            }
            else if(powerName == "节日骗氪")
            {
                isOn = RandomValue(50);
            }
            else if (powerName == "春节骗氪")
            {
                isOn = RandomValue(75);
            }
            else if (powerName == "暗改骗氪")
            {
                isOn = RandomValue(100);
            }
            else
            {
                return;
            }

            m_Card.TagRemore(E_FighterStatus.Active);
            EventData eventData = new EventData { m_MsgPos = E_MsgPos.Actor, m_Text = powerName, m_BoolValue = isOn };
            eventData.Actor.Add(m_Card);
            eventData.Target.Add(EnemyPlayerEntity.m_PlayerCard);
            SendEventOnlyView(eventData);

            if (!isOn)
            {
                return;
            }

            var handList = m_System.m_DicPlayerEntity[m_System.GetInversePlayer(m_Player)].m_DicCard[E_CardPos.Hand];
            // A success against an empty hand moves nothing.
            if (handList.Count == 0)
            {
                return;
            }

            int index = Random.Range(0, handList.Count);

            // m_Player is passed as the receiving player, so the card lands in this player's Hand
            // rather than back in the opponent's.
            SendChangePos(handList[index], E_CardPos.Hand, m_Player);
        }
    }
}
