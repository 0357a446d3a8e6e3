/*
 * Exposes one static EventController as a global message bus keyed by E_Message, with AddListener,
 * RemoveListener and TriggerEvent overloads for zero to four typed arguments that all forward to
 * it. MyEventPro extends UnityEvent<T> with extra listener lists that run whenever the event is
 * invoked, with or without an argument.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace MyCore
{
    public class EventDispatcher
    {
        /// <summary>
        /// Created once by the static initializer and shared by every caller, so all code that uses
        /// the dispatcher sees the same registrations.
        /// </summary>
        private static EventController _eventController = new EventController();
        /// <summary>
        /// Gives direct access to the controller's delegate table, so code can read or change
        /// registrations without going through the methods below.
        /// </summary>
        public static Dictionary<E_Message, Delegate> TheRouter => _eventController.TheRouter;

        public static void Cleanup()
        {
            _eventController.ClearAllListener();
        }

        public static void AddListener(E_Message eventType, Action handler)
        {
            _eventController.AddListener(eventType, handler);
        }

        /// <summary>
        /// The type arguments are usually inferred from the handler, so passing a lambda taking an
        /// int registers an Action&lt;int&gt;.
        /// </summary>
        public static void AddListener<T>(E_Message eventType, Action<T> handler)
        {
            _eventController.AddListener(eventType, handler);
        }

        public static void AddListener<T, U>(E_Message eventType, Action<T, U> handler)
        {
            _eventController.AddListener(eventType, handler);
        }

        public static void AddListener<T, U, V>(E_Message eventType, Action<T, U, V> handler)
        {
            _eventController.AddListener(eventType, handler);
        }

        public static void AddListener<T, U, V, W>(E_Message eventType, Action<T, U, V, W> handler)
        {
            _eventController.AddListener(eventType, handler);
        }

        public static void RemoveListener(E_Message eventType, Action handler)
        {
            _eventController.RemoveListener(eventType, handler);
        }

        public static void RemoveListener<T>(E_Message eventType, Action<T> handler)
        {
            _eventController.RemoveListener(eventType, handler);
        }

        public static void RemoveListener<T, U>(E_Message eventType, Action<T, U> handler)
        {
            _eventController.RemoveListener(eventType, handler);
        }

        public static void RemoveListener<T, U, V>(E_Message eventType, Action<T, U, V> handler)
        {
            _eventController.RemoveListener(eventType, handler);
        }

        public static void RemoveListener<T, U, V, W>(E_Message eventType, Action<T, U, V, W> handler)
        {
            _eventController.RemoveListener(eventType, handler);
        }

        public static void TriggerEvent(E_Message eventType)
        {
            _eventController.TriggerEvent(eventType);
        }

        public static void TriggerEvent<T>(E_Message eventType, T arg1)
        {
            _eventController.TriggerEvent(eventType, arg1);
        }

        public static void TriggerEvent<T, U>(E_Message eventType, T arg1, U arg2)
        {
            _eventController.TriggerEvent(eventType, arg1, arg2);
        }

        public static void TriggerEvent<T, U, V>(E_Message eventType, T arg1, U arg2, V arg3)
        {
            _eventController.TriggerEvent(eventType, arg1, arg2, arg3);
        }

        public static void TriggerEvent<T, U, V, W>(E_Message eventType, T arg1, U arg2, V arg3, W arg4)
        {
            _eventController.TriggerEvent(eventType, arg1, arg2, arg3, arg4);
        }
    }

    [Serializable]
    public class MyEvent<T> : UnityEvent<T>
    {
    }

    /// <summary>
    /// Adds two listener kinds beside the inherited typed ones: parameterless UnityActions chained
    /// into one delegate, and IEnumerable objects that are stepped each time the event is invoked.
    /// </summary>
    public class MyEventPro<T> : UnityEvent<T>
    {
        private List<IEnumerable> m_EnumerAction = new List<IEnumerable>();
        private UnityAction m_notArgAction;

        /// <summary>
        /// Hides UnityEvent.Invoke, so the extra listeners run only when the call goes through a
        /// MyEventPro-typed reference. Typed listeners run first, then the argument-free ones.
        /// </summary>
        public new void Invoke(T eventData)
        {
            base.Invoke(eventData);
            Invoke();
        }

        public void AddListener(UnityAction call)
        {
            m_notArgAction += call;
        }

        public void RemoveListener(UnityAction call)
        {
            m_notArgAction -= call;
        }

        public void AddListener(IEnumerable call)
        {
            m_EnumerAction.Add(call);
        }

        public void RemoveListener(IEnumerable call)
        {
            m_EnumerAction.Remove(call);
        }

        public void Invoke()
        {
            if (m_notArgAction != null)
                m_notArgAction.Invoke();
            // Each call asks for a new enumerator and moves it once, so an iterator method's body
            // runs only up to its first yield every time the event fires.
            foreach (var item in m_EnumerAction)
            {
                item.GetEnumerator().MoveNext();
            }
        }

        /// <summary>
        /// Clears all three listener kinds. base.RemoveAllListeners removes only the listeners
        /// added at runtime to the UnityEvent.
        /// </summary>
        public new void RemoveAllListeners()
        {
            base.RemoveAllListeners();
            m_EnumerAction.Clear();
            m_notArgAction = null;
        }
    }
}
