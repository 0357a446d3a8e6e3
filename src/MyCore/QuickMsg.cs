/*
 * Shorthand wrappers around EventDispatcher. One registers a listener on the GameEvent channel.
 * The TriggerPlayerEvent overloads build an EventData with the player, the action and the cards,
 * and fire it on the PlayerEvent channel.
 */
using MyCardCore;

namespace MyCore
{
    internal static class QuickMsg
    {
        public static void AddGameEvent(System.Action<EventData> act)
        {
            EventDispatcher.AddListener(E_Message.GameEvent, act);
        }

        public static void TriggerPlayerEvent(EventData data)
        {
            EventDispatcher.TriggerEvent(E_Message.PlayerEvent, data);
        }

        public static void TriggerPlayerEvent(E_Player player, E_PlayerAct act, params CardEntity[] card)
        {
            EventData data = new EventData()
            {
                m_PlayerAct = act,
                m_Player = player
            };
            // Passing no cards leaves Actor empty, and the event is still fired.
            data.Actor.AddRange(card);
            EventDispatcher.TriggerEvent(E_Message.PlayerEvent, data);
        }

        public static void TriggerPlayerEvent(E_Player player, E_PlayerAct act, System.Collections.Generic.IEnumerable<CardEntity> card)
        {
            EventData data = new EventData()
            {
                m_PlayerAct = act,
                m_Player = player
            };
            data.Actor.AddRange(card);
            EventDispatcher.TriggerEvent(E_Message.PlayerEvent, data);
        }

        public static void TriggerPlayerEvent(E_PlayerAct act, CardEntity actor, CardEntity target = null)
        {
            // The player is taken from the actor itself, and a null target leaves Target empty.
            EventData data = new EventData()
            {
                m_PlayerAct = act,
                m_Player = actor.m_Player
            };
            data.Actor.Add(actor);
            if (target != null)
            {
                data.Target.Add(target);
            }
            EventDispatcher.TriggerEvent(E_Message.PlayerEvent, data);
        }
    }
}
