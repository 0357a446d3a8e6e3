/*
 * Implements "小游戏": when this card is the first actor of a BackAtk damage event, it picks one of
 * four outcomes. It then announces the power name, followed by a public message describing the
 * result.
 */
using UnityEngine;
using MyCore;

namespace MyCardCore
{
    //己方受到伤害随机事件
    class PowerRandomEvent:Power
    {
        protected override void AlwaysPower(EventData data)
        {
            base.AlwaysPower(data);
            MiniGame(data);
        }

        void MiniGame(EventData data)
        {
            string powerName = m_NowPowerName;
            if (!powerName.ContainsMany("小游戏"))
            {
                return;
            }

            // Requires at least one actor, and the first actor must be this card.
            if (data.m_Damage != E_Damage.BackAtk || data.Actor[0] != m_Card)
            {
                return;
            }

            string tipsText = null;

            var targetEntity = m_System.m_DicPlayerEntity[GetInversePlayer(m_Player)];

            // The integer Random.Range excludes 4, so each case from 0 to 3 has a one-in-four
            // chance.
            int rangeValue = Random.Range(0, 4);

            switch (rangeValue)
            {
                case 0:
                    m_Card.AddAlive(1);
                    tipsText = "小游戏：恢复1点生命";
                    break;
                case 1:
                    // Only this player's DrawNum rises.
                    m_PlayerEntity.DrawNum += 1;
                    tipsText = "小游戏：反击方获得1次机遇";
                    break;
                case 2:
                    m_PlayerEntity.DrawNum += 1;
                    // Both players gain a draw.
                    targetEntity.DrawNum += 1;
                    tipsText = "小游戏：双方获得1次机遇、无变化";
                    break;
                case 3:
                    tipsText = "小游戏：无变化";
                    break;
            }

            EventData eventData = new EventData { m_MsgPos = E_MsgPos.Actor, m_Text = powerName, m_BoolValue = true };
            eventData.Actor.Add(m_Card);
            SendEventOnlyView(eventData);

            // A second, public message carries the outcome text chosen in the switch.
            eventData = new EventData { m_MsgPos = E_MsgPos.Public ,m_Text =tipsText,m_FloatValue = 3  };

            SendEventOnlyView(eventData);
        }
    }
}
