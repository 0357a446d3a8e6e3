/*
 * Implements the used power "同质化": it gives 2 life to every non-virtual card on both players'
 * fields. It first announces the acting card and all targets to the view, then clears the card's
 * Active status. For any other power name it does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MyCardCore
{
    //增加双方卡牌
    class PowerAddAllAlive : Power
    {
        protected override void UsePower(EventData data)
        {
            base.UsePower(data);
            AddAlive_2(data);
        }
        void AddAlive_2(EventData data)
        {
            if (m_NowPowerName != "同质化")
            {
                return;
            }

            List<CardEntity> targetList = new List<CardEntity>();
            targetList.AddRange(m_PlayerEntity.m_DicCard[E_CardPos.Field]);
            targetList.AddRange(EnemyPlayerEntity.m_DicCard[E_CardPos.Field]);
            // Walks backwards so that RemoveAt does not shift the indices still to be checked.
            for(int i=targetList.Count-1;i>=0;i--)
            {
                if (targetList[i].m_IsVirtual)
                {
                    targetList.RemoveAt(i);
                }
            }

            EventData eventData = new EventData { m_MsgPos = E_MsgPos.Actor, m_Text = m_NowPowerName, m_BoolValue = true };
            eventData.Actor.Add(m_Card);
            //播报
            eventData.Target.AddRange(targetList);
            SendEventOnlyView(eventData);

            // The action is spent before the healing is applied.
            m_Card.TagRemore(E_FighterStatus.Active);
            int value = 2;
            foreach (CardEntity card in targetList)
            {
                //每张牌增加2生命
                card.AddAlive(value);
            }
        }
    }
}
