/*
 * The delegate table behind EventDispatcher: one combined delegate per E_Message. All listeners of
 * one message must share one signature (Action, Action<T> ... Action<T, U, V, W>); adding a
 * listener of another signature throws, and a trigger whose arguments don't match the registered
 * signature is logged and skipped.
 */
using System;
using System.Collections.Generic;

namespace MyCore
{
    /// <summary>
    /// Listeners live under a message key only while at least one remains: the add path creates the
    /// key with a null entry, and the remove path deletes the key once the combined delegate
    /// becomes null again.
    /// </summary>
    public class EventController
    {
        private Dictionary<E_Message, Delegate> m_TheRouter = new Dictionary<E_Message, Delegate>();

        /// <summary>
        /// Returns the dictionary itself rather than a copy, so what a caller reads through it
        /// follows every later add and remove.
        /// </summary>
        public Dictionary<E_Message, Delegate> TheRouter
        {
            get
            {
                return m_TheRouter;
            }
        }

        /// <summary>
        /// Drops every message with all its listeners; afterwards any signature may be registered
        /// again for any message.
        /// </summary>
        public void ClearAllListener()
        {
            m_TheRouter.Clear();
        }

        #region AddListener

        public void AddListener(E_Message eventType, Action handler)
        {
            OnListenerAdding(eventType, handler);
            // OnListenerAdding has already made sure the key exists and holds either null or this
            // exact delegate type, so the indexer cannot throw and the cast cannot fail; null +
            // handler gives handler, so the first listener becomes the entry and later ones append
            // to its invocation list.
            m_TheRouter[eventType] = (Action)m_TheRouter[eventType] + handler;
        }

        /// <summary>
        /// T must match the registered type exactly: an Action&lt;int&gt; listener and an
        /// Action&lt;long&gt; listener on one message are different delegate types, so the second
        /// add throws.
        /// </summary>
        public void AddListener<T>(E_Message eventType, Action<T> handler)
        {
            OnListenerAdding(eventType, handler);
            m_TheRouter[eventType] = (Action<T>)m_TheRouter[eventType] + handler;
        }

        public void AddListener<T, U>(E_Message eventType, Action<T, U> handler)
        {
            OnListenerAdding(eventType, handler);
            m_TheRouter[eventType] = (Action<T, U>)m_TheRouter[eventType] + handler;
        }

        public void AddListener<T, U, V>(E_Message eventType, Action<T, U, V> handler)
        {
            OnListenerAdding(eventType, handler);
            m_TheRouter[eventType] = (Action<T, U, V>)m_TheRouter[eventType] + handler;
        }

        public void AddListener<T, U, V, W>(E_Message eventType, Action<T, U, V, W> handler)
        {
            OnListenerAdding(eventType, handler);
            m_TheRouter[eventType] = (Action<T, U, V, W>)m_TheRouter[eventType] + handler;
        }

        #endregion

        #region RemoveListener

        public void RemoveListener(E_Message eventType, Action handler)
        {
            // OnListenerRemoving returns false without a message when nothing is registered for
            // the message, and with a warning when the stored signature differs, so those removals
            // change nothing.
            if (OnListenerRemoving(eventType, handler))
            {
                // Delegate subtraction takes out the last occurrence of handler; a handler that
                // was never added leaves the list unchanged, and removing the only one yields
                // null, which OnListenerRemoved turns into deleting the key.
                m_TheRouter[eventType] = (Action)m_TheRouter[eventType] - handler;
                OnListenerRemoved(eventType);
            }
        }

        public void RemoveListener<T>(E_Message eventType, Action<T> handler)
        {
            if (OnListenerRemoving(eventType, handler))
            {
                m_TheRouter[eventType] = (Action<T>)m_TheRouter[eventType] - handler;
                OnListenerRemoved(eventType);
            }
        }

        public void RemoveListener<T, U>(E_Message eventType, Action<T, U> handler)
        {
            if (OnListenerRemoving(eventType, handler))
            {
                m_TheRouter[eventType] = (Action<T, U>)m_TheRouter[eventType] - handler;
                OnListenerRemoved(eventType);
            }
        }

        public void RemoveListener<T, U, V>(E_Message eventType, Action<T, U, V> handler)
        {
            if (OnListenerRemoving(eventType, handler))
            {
                m_TheRouter[eventType] = (Action<T, U, V>)m_TheRouter[eventType] - handler;
                OnListenerRemoved(eventType);
            }
        }

        public void RemoveListener<T, U, V, W>(E_Message eventType, Action<T, U, V, W> handler)
        {
            if (OnListenerRemoving(eventType, handler))
            {
                m_TheRouter[eventType] = (Action<T, U, V, W>)m_TheRouter[eventType] - handler;
                OnListenerRemoved(eventType);
            }
        }

        #endregion

        #region TriggerEvent

        public void TriggerEvent(E_Message eventType)
        {
            // GetDelegate gives null both when nobody listens and when the signature differs, so
            // the null check makes such a trigger a no-op; listeners then run in the order they
            // were added, and an exception in one stops the ones after it.
            Action action = GetDelegate<Action>(eventType);
            if (action != null)
                action();
        }

        public void TriggerEvent<T>(E_Message eventType, T arg1)
        {
            Action<T> action = GetDelegate<Action<T>>(eventType);
            if (action != null)
                action(arg1);
        }

        public void TriggerEvent<T, U>(E_Message eventType, T arg1, U arg2)
        {
            Action<T, U> action = GetDelegate<Action<T, U>>(eventType);
            if (action != null)
                action(arg1, arg2);
        }

        public void TriggerEvent<T, U, V>(E_Message eventType, T arg1, U arg2, V arg3)
        {
            Action<T, U, V> action = GetDelegate<Action<T, U, V>>(eventType);
            if (action != null)
                action(arg1, arg2, arg3);
        }

        public void TriggerEvent<T, U, V, W>(E_Message eventType, T arg1, U arg2, V arg3, W arg4)
        {
            Action<T, U, V, W> action = GetDelegate<Action<T, U, V, W>>(eventType);
            if (action != null)
                action(arg1, arg2, arg3, arg4);
        }

        #endregion

        //添加前检查：同一消息的监听者签名必须一致
        private void OnListenerAdding(E_Message eventType, Delegate handler)
        {
            if (!m_TheRouter.ContainsKey(eventType))
            {
                // Reserving the key with null lets AddListener read the entry with the indexer
                // instead of getting a KeyNotFoundException on the first add.
                m_TheRouter.Add(eventType, null);
            }
            Delegate d = m_TheRouter[eventType];
            // A null entry means no listeners yet, so any signature is accepted; otherwise the
            // runtime types must be identical, with no conversion between related delegate types.
            if (d != null && d.GetType() != handler.GetType())
            {
                throw new Exception(string.Format("添加监听失败 {0}：已有监听类型 {1}，添加的类型 {2}",
                    eventType, d.GetType().Name, handler.GetType().Name));
            }
        }

        //移除前检查：不存在或签名不一致则不移除
        private bool OnListenerRemoving(E_Message eventType, Delegate handler)
        {
            Delegate d;
            // A key holding null is treated the same as a missing key.
            if (!m_TheRouter.TryGetValue(eventType, out d) || d == null)
            {
                return false;
            }
            if (d.GetType() != handler.GetType())
            {
                CoreTool.LogWarning(string.Format("移除监听失败 {0}：已有监听类型 {1}，移除的类型 {2}",
                    eventType, d.GetType().Name, handler.GetType().Name));
                return false;
            }
            return true;
        }

        //没有监听者了就删掉这个消息
        private void OnListenerRemoved(E_Message eventType)
        {
            // Only removes the key when the subtraction left nothing, so messages with remaining
            // listeners keep their entry.
            if (m_TheRouter[eventType] == null)
            {
                m_TheRouter.Remove(eventType);
            }
        }

        //取出消息的委托，签名不一致时返回null
        private T GetDelegate<T>(E_Message eventType) where T : Delegate
        {
            Delegate d;
            if (!m_TheRouter.TryGetValue(eventType, out d) || d == null)
            {
                return null;
            }
            T action = d as T;
            if (action == null)
            {
                CoreTool.LogError(string.Format("触发消息失败 {0}：监听类型 {1}，触发类型 {2}",
                    eventType, d.GetType().Name, typeof(T).Name));
            }
            return action;
        }
    }
}
