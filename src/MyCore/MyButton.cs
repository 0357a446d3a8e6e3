/*
 * Turns Unity pointer callbacks into MyEventPro events for drop, click, down, up, long press, exit
 * and enter. Each event is created only when its property is first read, and each handler returns
 * early while its event is still null. A press starts a coroutine that fires OnLongDown after
 * TriggerLongDownSeconds unless a release or exit stops it first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MyCore
{
    public class MyButton : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IDropHandler,
        IPointerExitHandler, IPointerEnterHandler
    {
        private MyEventPro<PointerEventData> m_OnDrop;
        private MyEventPro<PointerEventData> m_OnClick;
        private MyEventPro<PointerEventData> m_OnDown;
        private MyEventPro<PointerEventData> m_OnUp;
        private MyEventPro<PointerEventData> m_OnLongDown;

        /// <summary>
        /// Default long-press delay of half a second.
        /// </summary>
        private float m_triggerLongDownSeconds = 0.5f;

        public MyEventPro<PointerEventData> OnDrop
        {
            get
            {
                if (m_OnDrop == null)
                {
                    m_OnDrop = new MyEventPro<PointerEventData>();
                }

                return m_OnDrop;
            }
        }

        public MyEventPro<PointerEventData> OnClick
        {
            get
            {
                if (m_OnClick == null)
                {
                    m_OnClick = new MyEventPro<PointerEventData>();
                }

                return m_OnClick;
            }
        }

        public MyEventPro<PointerEventData> OnDown
        {
            get
            {
                if (m_OnDown == null)
                {
                    m_OnDown = new MyEventPro<PointerEventData>();
                }

                return m_OnDown;
            }
        }

        public MyEventPro<PointerEventData> OnUp
        {
            get
            {
                if (m_OnUp == null)
                {
                    m_OnUp = new MyEventPro<PointerEventData>();
                }

                return m_OnUp;
            }
        }

        public MyEventPro<PointerEventData> OnLongDown
        {
            get
            {
                if (m_OnLongDown == null)
                {
                    m_OnLongDown = new MyEventPro<PointerEventData>();
                }

                return m_OnLongDown;
            }
        }

        /// <summary>
        /// Setting the delay rebuilds the cached WaitForSeconds. A coroutine already waiting keeps
        /// its old delay, and the next press uses the new one.
        /// </summary>
        public float TriggerLongDownSeconds
        {
            get => m_triggerLongDownSeconds;
            set
            {
                m_downTimer = new WaitForSeconds(value);
                m_triggerLongDownSeconds = value;
            }
        }

        public MyEventPro<PointerEventData> OnExit
        {
            get
            {
                if (m_OnExit == null)
                {
                    m_OnExit = new MyEventPro<PointerEventData>();
                }

                return m_OnExit;
            }
        }

        public MyEventPro<PointerEventData> OnEnter
        {
            get
            {
                if (m_OnEnter == null)
                {
                    m_OnEnter = new MyEventPro<PointerEventData>();
                }

                return m_OnEnter;
            }
        }

        /// <summary>
        /// Clears every listener kind (typed, argument-free and enumerable) on the events created
        /// so far; events that were never read stay null.
        /// </summary>
        public void RemoveAllListeners()
        {
            m_OnDrop?.RemoveAllListeners();
            m_OnClick?.RemoveAllListeners();
            m_OnDown?.RemoveAllListeners();
            m_OnUp?.RemoveAllListeners();
            m_OnLongDown?.RemoveAllListeners();
            m_OnExit?.RemoveAllListeners();
            m_OnEnter?.RemoveAllListeners();
        }

        void IDropHandler.OnDrop(PointerEventData eventData)
        {
            if (m_OnDrop == null)
                return;
            m_OnDrop.Invoke(eventData);
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            if (m_OnClick == null)
                return;
            m_OnClick.Invoke(eventData);
        }

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            // The coroutine starts before the null check, so the long-press timer runs even when
            // nothing has read OnDown.
            m_longDownCoroutine = StartCoroutine(LongDown(eventData));

            if (m_OnDown == null)
                return;
            m_OnDown.Invoke(eventData);
        }

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            // Stops a pending long press. After a release, the click that Unity sends following
            // the up event still reaches OnClick, even if OnLongDown already fired.
            CloseLongDownCoroutine();

            if (m_OnUp == null)
                return;
            m_OnUp.Invoke(eventData);
        }

        private void OnPointerLongDown(PointerEventData eventData)
        {
            if (m_OnLongDown == null)
                return;
            m_OnLongDown.Invoke(eventData);
        }

        private Coroutine m_longDownCoroutine;
        private WaitForSeconds m_downTimer;

        private IEnumerator LongDown(PointerEventData eventData)
        {
            // Remembers what the pointer was over at press time. After the wait, if pointerEnter
            // on the same event data now points elsewhere, the long press is dropped. With the 0.5
            // s default, holding still for 0.5 s fires OnLongDown, while releasing at 0.3 s stops
            // the coroutine first.
            var go = eventData.pointerEnter;

            if (m_downTimer == null)
                m_downTimer = new WaitForSeconds(m_triggerLongDownSeconds);
            yield return m_downTimer;

            // Cleared before firing, so CloseLongDownCoroutine won't try to stop a coroutine that
            // has already finished.
            m_longDownCoroutine = null;
            if (go != eventData.pointerEnter)
                yield break;
            OnPointerLongDown(eventData);
        }

        private void CloseLongDownCoroutine()
        {
            if (m_longDownCoroutine != null)
            {
                StopCoroutine(m_longDownCoroutine);
            }
        }

        private MyEventPro<PointerEventData> m_OnExit;
        private MyEventPro<PointerEventData> m_OnEnter;

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            // Leaving the button cancels a pending long press, so a long press needs the pointer
            // kept over the button for the whole delay.
            CloseLongDownCoroutine();
            if (m_OnExit != null)
            {
                m_OnExit.Invoke(eventData);
            }
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            if (m_OnEnter != null)
            {
                m_OnEnter.Invoke(eventData);
            }
        }
    }
}
