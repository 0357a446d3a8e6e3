/*
 * Implements "造漏洞": it moves a card to a randomly chosen position among Group, Hand, Field and
 * Death. If the first target is a player card, the moved card is a random card from that player's
 * hand instead. The move fails when no card is found or the card has CallVirtual.
 */
using System.Collections.Generic;
using UnityEngine;
using MyCore;

namespace MyCardCore
{
    class PowerRandomPos : Power
    {
        protected override void UsePower(EventData data)
        {
            base.UsePower(data);
            CardEntity target;
            E_CardPos goPos;
            bool isOn = true;
            if (m_NowPowerName == "造漏洞")
            {
                List<E_CardPos> listAllPos = new List<E_CardPos>();
                listAllPos.Add(E_CardPos.Group);
                listAllPos.Add(E_CardPos.Hand);
                listAllPos.Add(E_CardPos.Field);
                listAllPos.Add(E_CardPos.Death);
                goPos = listAllPos.GetRandomOne();
                // Player cards are never moved themselves. They redirect the power to a card in
                // the same player's hand.
                if (data.Target[0].m_IsPlayer)
                {
                    target = m_System.m_DicPlayerEntity[data.Target[0].m_Player].m_DicCard[E_CardPos.Hand].GetRandomOne();
                }
                else
                {
                    target = data.Target[0];
                }
            }
            else
            {
                return;
            }
            // Covers an empty hand giving no card, as well as virtual targets.
            if(target == null || target.TagHave(E_FighterStatus.CallVirtual))
            {
                isOn = false;
            }
            m_Card.TagRemore(E_FighterStatus.Active);
            EventData eventData = new EventData { m_MsgPos = E_MsgPos.Actor, m_Text = m_NowPowerName, m_BoolValue = isOn };
            eventData.Actor.Add(m_Card);
            // The first target is added to the Actor list of the announcement, next to this card.
            eventData.Actor.Add(data.Target[0]);
            SendEventOnlyView(eventData);

            if (!isOn)
            {
                return;
            }
            // Returns when the random position equals the card's current one. For example, a Hand
            // card that rolls Hand stays put, although it was announced as a success.
            if(target.m_Pos == goPos)
            {
                return;
            }
            SendChangePos(target, goPos);
        }
    }
}
