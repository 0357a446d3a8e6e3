/*
 * Base for the system, cards and powers: each holds the GameSystem, a side, and its own powers
 * keyed by E_Power. SendEvent fans an event out to the holder's powers. AllSendEvent queues an
 * event for the view and then dispatches it through the system, which reaches every player's
 * powers and the system's own. TakePower creates or returns a holder's power by key, so each key
 * has at most one instance per holder.
 */
using MyCore;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MyCardCore
{

    public abstract class GameBase
    {
        public GameSystem m_System;
        public E_Player m_Player;
        
        public Dictionary<E_Power, Power> m_DicPower = new Dictionary<E_Power, Power>();


        public virtual void SendEvent(EventData data)
        {
            // A copy, as a power may change its holder's powers while the event runs.
            foreach (var power in new List<Power>(m_DicPower.Values))
            {
                try
                {
                    // A failing power is logged, and the remaining powers still receive the event.
                    power.SendEvent(data);
                }
                catch (Exception e)
                {
                    CoreTool.LogError(e);
                }
            }
        }

        #region UtilityGame

        public virtual void AllSendEvent(EventData data)
        {

            // View queue first, then logic dispatch, so the view receives this event before any
            // event raised by its handlers.
            SendEventOnlyView(data);
            m_System.SendEvent(data);
        }
        protected void SendEventOnlyView(EventData data)
        {
            m_System.m_Messager.SendEventToView(data);
        }
        

        public void SendNormalEvent(E_GameEvent gameEvent,E_Player player)
        {
            EventData data = new EventData() { m_GameEvent = gameEvent,m_Player=player };
            AllSendEvent(data);
        }
        public void SendDamage(CardEntity actor,CardEntity target,E_Damage type,int value,E_GameEffect effect=E_GameEffect.Null)
        {
            EventData data = new EventData() { m_Damage = type,m_IntValue =value ,m_EffectType = effect};
            data.Actor.Add(actor);
            data.Target.Add(target);
            AllSendEvent(data);
        }
        protected void SendChangePos(CardEntity card, E_CardPos pos,  E_Player playerChange = E_Player.Null)
        {
            var listCard = new List<CardEntity>();
            listCard.Add(card);
            SendChangePos(listCard, pos, playerChange);
        }
        protected void SendChangePos(List<CardEntity> card, E_CardPos pos, E_Player playerChange = E_Player.Null)
        {
            // Empty lists send nothing. This only announces a WillChangePos request; it does not
            // change any card's area.
            if (card.Count == 0)
            {
                return;
            }
            var data = new EventData() { m_GameEvent = E_GameEvent.WillChangePos,m_Player= playerChange, m_Pos = pos };
            data.Actor.AddRange(card);
            AllSendEvent(data);
        }
      
        #endregion
        #region TakePower
        public Power TakePower(E_Power power)
        {
            if (power == E_Power.Null)
            {
                return null;
            }

            if (m_DicPower.ContainsKey(power))
            {
                return m_DicPower[power];
            }

            // Resolves the class by name from the namespace, "Power" and the enum name, so
            // E_Power.FighterBase yields MyCardCore.PowerFighterBase. If no instance results,
            // nothing is registered and null is returned.
            var pow = GameTool.CreateInstance(MethodBase.GetCurrentMethod().DeclaringType.Namespace + ".Power" + power.ToString()) as Power;
            if (pow != null)
            {
                m_DicPower.Add(power, pow);
                pow.Init(this, power);
            }
           
            return pow;
        }
        public T TakePower<T>(E_Power power) where T : Power, new()
        {
            if (power == E_Power.Null)
            {
                return null;
            }

            if (m_DicPower.ContainsKey(power))
            {
                // An existing power of a different type yields null rather than a new instance.
                return m_DicPower[power] as T;
            }

            T pow = new T();
            m_DicPower.Add(power, pow);
            pow.Init(this, power);
            return pow;
        }
        #endregion
        public E_Player GetInversePlayer(E_Player player)
        {
            // Swaps My and Enemy; any other value gives Null.
            switch (player)
            {
                case E_Player.My:
                    return E_Player.Enemy;
                case E_Player.Enemy:
                    return E_Player.My;
                default:
                    break;
            }
            return E_Player.Null;
        }

        
    }
}
