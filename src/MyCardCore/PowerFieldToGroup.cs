/*
 * Implements "封号": it returns every non-virtual field card of both players to the Group position.
 * This happens only when either player's FieldLevelSum is higher than that player's Level. The
 * targets are announced even when the condition fails.
 */
using System.Collections.Generic;

namespace MyCardCore
{
    //场上全部压入队伍
    class PowerFieldToGroup : Power
    {
        protected override void UsePower(EventData data)
        {
            base.UsePower(data);
            LockId(data);
        }
        void LockId(EventData data)
        {
            string powerName = data.m_Text;
            bool isOn = false;

            // The opponent's player entity, found from this power's player.
            var targetPlayerEntity = m_System.m_DicPlayerEntity[m_System.GetInversePlayer(m_Player)];

            List<CardEntity> enemyList = new List<CardEntity>();
            List<CardEntity> myList = new List<CardEntity>();

            if(powerName == "封号")
            {
                // CallVirtual cards are left out on both sides, so they stay on the field.
                foreach (CardEntity fieldCard in targetPlayerEntity.m_DicCard[E_CardPos.Field])
                {
                    if (!fieldCard.TagHave(E_FighterStatus.CallVirtual))
                    {
                        enemyList.Add(fieldCard);
                    }
                }
                foreach (CardEntity fieldCard in m_PlayerEntity.m_DicCard[E_CardPos.Field])
                {
                    if (!fieldCard.TagHave(E_FighterStatus.CallVirtual))
                    {
                        myList.Add(fieldCard);
                    }
                }

                // For example, an enemy with FieldLevelSum 12 and Level 10 triggers the power,
                // even if this player's own sums are below their Level.
                isOn = (targetPlayerEntity.FieldLevelSum> targetPlayerEntity.Level) || (m_PlayerEntity.FieldLevelSum > m_PlayerEntity.Level);
            }
            else
            {
                return;
            }

            m_Card.TagRemore(E_FighterStatus.Active);
            EventData eventData = new EventData { m_MsgPos = E_MsgPos.Actor, m_Text = powerName, m_BoolValue = isOn };
            eventData.Actor.Add(m_Card);
            eventData.Target.AddRange(enemyList);
            eventData.Target.AddRange(myList);
            SendEventOnlyView(eventData);
            if (!isOn)
            {
                return;
            }

            // Enemy cards move first, then this player's own cards.
            SendChangePos(enemyList, E_CardPos.Group);
            SendChangePos(myList, E_CardPos.Group);
        }
    }
}
