/*
 * Implements "蚊子腿": it moves the first card of this player's Death list into the opponent's Group.
 * The announcement and the spent action happen even when the Death list is empty.
 */
using UnityEngine;

namespace MyCardCore
{
    //我方弃牌堆到敌方牌组
    class PowerMyDeathToEnemyGroup:Power
    {
        protected override void UsePower(EventData data)
        {
            base.UsePower(data);
            TrashyAward(data);
        }

        void TrashyAward(EventData data)
        {
            string powerName = m_NowPowerName;
            if (powerName != "蚊子腿")
            {
                return;
            }
            EventData eventData = new EventData { m_MsgPos = E_MsgPos.Actor, m_Text = powerName, m_BoolValue = true };
            eventData.Actor.Add(m_Card);
            eventData.Target.Add(EnemyPlayerEntity.m_PlayerCard);
            SendEventOnlyView(eventData);

            m_Card.TagRemore(E_FighterStatus.Active);
            var deathList = m_PlayerEntity.m_DicCard[E_CardPos.Death];
            if (deathList.Count == 0)
            {
                return;
            }
            // Always takes index 0 of the Death list. The inverse player is passed as the
            // destination owner.
            SendChangePos(deathList[0], E_CardPos.Group, GetInversePlayer(m_Player));
        }
    }
}
