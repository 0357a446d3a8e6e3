/*
 * Carries one game event: its kind (game event, player act, value change or damage), side, area,
 * status, scalar payloads, and actor and target card lists. The Judge methods let powers test an
 * event against a pattern, where E_Player.Null as the player argument matches any side. Most of
 * them read Actor[0] or Target[0], so they expect those lists to be filled for the kinds they
 * match.
 */
using System.Collections.Generic;

namespace MyCardCore
{
    public class EventData
    {
        public E_GameEvent m_GameEvent;
        public E_PlayerAct m_PlayerAct;
        public E_PlayerValue m_PlayerValueChange;
        public E_FighterValue m_FighterValueChange;
        public E_Damage m_Damage;
        public E_GameEffect m_EffectType;
        public E_MsgPos m_MsgPos;
        public E_Player m_Player;
        public E_CardPos m_Pos;
        public E_FighterStatus m_Status;
        public bool m_BoolValue;
        public int m_IntValue;
        public float m_FloatValue;
        public string m_Text;

        private List<CardEntity> m_Actor;
        private List<CardEntity> m_Target;
        /// <summary>
        /// Created on first access, so callers never get null through this property.
        /// </summary>
        public List<CardEntity> Actor
        {
            get
            {
                if (m_Actor == null)
                {
                    m_Actor = new List<CardEntity>();
                }
                return m_Actor;
            }
        }
        public List<CardEntity> Target
        {
            get
            {
                if (m_Target == null)
                {
                    m_Target = new List<CardEntity>();
                }
                return m_Target;
            }
        }

        public bool JudgeGameEvent(E_GameEvent gameEvent, E_Player player)
        {
            return m_GameEvent == gameEvent && (m_Player == player || player == E_Player.Null);
        }
        public bool JudgePlayerValueChange(E_PlayerValue type, E_Player player)
        {
            return m_PlayerValueChange == type && (m_Player == player || player == E_Player.Null);
        }
        public bool JudgeFighterValueChange(E_FighterValue type, E_Player player)
        {
            return m_FighterValueChange == type && (m_Player == player || player == E_Player.Null);
        }
        public bool JudgeStatusChange(E_FighterStatus type, E_Player player)
        {
            if (m_GameEvent == E_GameEvent.TagAdd || m_GameEvent == E_GameEvent.TagRemore)
            {
                if (m_Status == type)
                {
                    return m_Player == player || player == E_Player.Null;
                }
            }
            return false;
        }
        public bool JudgeStatusAdd(E_FighterStatus type, E_Player player)
        {
            // Beyond the TagAdd match, this also requires the actor to still hold the tag, so it
            // is false if an earlier handler already removed it.
            if (m_GameEvent == E_GameEvent.TagAdd && m_Status == type)
            {
                if (m_Player == player || player == E_Player.Null)
                {
                    return Actor[0].TagHave(type);
                }
            }
            return false;
        }
        public bool JudgePosChange(E_CardPos pos, E_Player player = E_Player.Null)
        {
            return m_GameEvent == E_GameEvent.CardPosChange && m_Pos == pos && (m_Player == player || player == E_Player.Null);
        }
        //卡牌进入区域
        public bool JudgeCardAdd(E_CardPos pos, CardEntity card = null)
        {
            // For CardPosChange, Target lists the cards in the area after the move, so an actor
            // found there entered it. It reads the backing fields directly, so both lists must
            // already have been created.
            return m_GameEvent == E_GameEvent.CardPosChange && m_Pos == pos && m_Target.Contains(m_Actor[0]) && (card == null || m_Actor.Contains(card));
        }
        //卡牌离开区域
        public bool JudgeCardRemore(E_CardPos pos, CardEntity card = null)
        {
            // Mirror of JudgeCardAdd: the actor is absent from the area's card list, so it left.
            return m_GameEvent == E_GameEvent.CardPosChange && m_Pos == pos && !m_Target.Contains(m_Actor[0]) && (card == null || m_Actor.Contains(card));
        }
        public bool JudgePlayerAct(E_PlayerAct act, E_Player player)
        {
            // Exact side match; Null here is not a wildcard.
            return m_PlayerAct == act && player == m_Player;
        }
        public bool JudgeUsePower(CardEntity card)
        {
            // Matches a UsePower act by this card when the card is Active or is a player card; the
            // comparison uses CardEntity's operator.
            return m_PlayerAct == E_PlayerAct.UsePower && Actor[0] == card && (Actor[0].TagHave(E_FighterStatus.Active) || Actor[0].m_IsPlayer);
        }
        public bool JudgeFighterAct(E_PlayerAct act, CardEntity card)
        {
            return m_PlayerAct == act && Actor[0] == card;
        }
        public bool JudgeDamage(CardEntity target)
        {
            // Any damage type other than Null counts. With the overloaded ==, a player-card target
            // matches any player card of the same side.
            return m_Damage != E_Damage.Null && target == Target[0];
        }
        public bool JudgeDamage(E_Player target)
        {
            return m_Damage != E_Damage.Null && Target[0].m_IsPlayer && Target[0].m_Player == target;
        }
    }
}
