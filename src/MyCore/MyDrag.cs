/*
 * Forwards Unity's pointer drag callbacks into three MyEventPro events, and each one is raised
 * only while EnableDrag is true, the end also for a drag that began before it was turned off.
 * Awake creates the events and subscribes the built-in handlers.
 * The drag handler moves this transform by the pointer delta. The begin and end handlers keep the
 * IsDrag flag current. Other code adds listeners through the OnDrag, OnBeginDrag and OnEndDrag
 * properties. EnableDefaultMove adds or removes the built-in move handler.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
namespace MyCore
{
    public class MyDrag : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
    {
        MyEventPro<PointerEventData> m_onDragEvent;
        MyEventPro<PointerEventData> m_OnBeginDrag;
        MyEventPro<PointerEventData> m_OnEndDrag;
        /// <summary>
        /// The null-conditional calls let this run before Awake has created the events.
        /// </summary>
        public void RemoveAllListeners()
        {
            m_onDragEvent?.RemoveAllListeners();
            m_OnBeginDrag?.RemoveAllListeners();
            m_OnEndDrag?.RemoveAllListeners();
        }
        /// <summary>
        /// 是否启用拖动功能
        /// </summary>
        [SerializeField] private bool m_EnableDrag = true;

        public bool EnableDrag
        {
            get => m_EnableDrag;
            set => m_EnableDrag = value;
        }
        [SerializeField] bool m_EnableDefaultMove = true;

        public bool EnableDefaultMove
        {
            get => m_EnableDefaultMove;
            set
            {
                // Returning early on an unchanged value keeps the move handler from being added
                // twice, or removed when it was never added.
                if (m_EnableDefaultMove == value)
                {
                    return;
                }
                m_EnableDefaultMove = value;
                if (m_EnableDefaultMove)
                {
                    m_onDragEvent.AddListener(Move);
                }
                else
                {
                    m_onDragEvent.RemoveListener(Move);
                }
            }
        }
        /// <summary>
        /// 是否正在拖拽
        /// </summary>
        bool m_IsDrag;
        public bool IsDrag => m_IsDrag;
        public MyEventPro<PointerEventData> OnDrag
        {
            get => m_onDragEvent;
            set => m_onDragEvent = value;
        }
        public MyEventPro<PointerEventData> OnBeginDrag
        {
            get => m_OnBeginDrag;
            set => m_OnBeginDrag = value;
        }
        public MyEventPro<PointerEventData> OnEndDrag
        {
            get => m_OnEndDrag;
            set => m_OnEndDrag = value;
        }

        /// <summary>
        /// The events are created here, so listeners must be added after Awake. An event assigned
        /// through a property before Awake is replaced.
        /// </summary>
        void Awake()
        {
            m_onDragEvent = new MyEventPro<PointerEventData>();
            m_OnBeginDrag = new MyEventPro<PointerEventData>();
            m_OnEndDrag = new MyEventPro<PointerEventData>();
            if (m_EnableDefaultMove)
            {
                m_onDragEvent.AddListener(Move);
            }
            m_OnBeginDrag.AddListener(BeginDrag);
            m_OnEndDrag.AddListener(EndDrag);
        }
        /// <summary>
        /// IsDrag changes only through these listeners, so it reflects only drags that passed the
        /// EnableDrag check.
        /// </summary>
        void BeginDrag()
        {
            m_IsDrag = true;
        }

        void EndDrag()
        {
            m_IsDrag = false;
        }
        /// <summary>
        /// Translate defaults to the transform's own space. For example, a delta of (5, -2) moves
        /// the object 5 units along its local x axis and 2 units down its local y axis.
        /// </summary>
        void Move(PointerEventData eventData)
        {
            transform.Translate(eventData.delta);
        }
        /// <summary>
        /// The handlers are implemented explicitly because the public names OnDrag, OnBeginDrag and
        /// OnEndDrag are taken by the event properties.
        /// </summary>
        void IDragHandler.OnDrag(PointerEventData eventData)
        {
            if (m_EnableDrag)
            {
                m_onDragEvent.Invoke(eventData);
            }
        }

        void IEndDragHandler.OnEndDrag(PointerEventData eventData)
        {
            // A drag that began ends even if EnableDrag was turned off meanwhile.
            if (m_EnableDrag || m_IsDrag)
            {
                m_OnEndDrag.Invoke(eventData);
            }
        }
        void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
        {
            if (m_EnableDrag)
            {
                m_OnBeginDrag.Invoke(eventData);
            }
        }
    }
}
