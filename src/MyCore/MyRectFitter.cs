/*
 * Copies this object's RectTransform size, plus an offset, into a target RectTransform's sizeDelta
 * along the width, the height or both. The result can be clamped to the root canvas size plus a
 * clamp offset. The size is reapplied whenever this rect changes size, and whenever ClampOnView or
 * SetTarget changes the settings. When there is no target, the component removes itself.
 */
using UnityEngine;

namespace MyCore
{
    public class MyRectFitter : MonoBehaviour
    {

        /// <summary>
        /// This field is not serialized, so clamping is on for every new instance until the
        /// property changes it.
        /// </summary>
        bool clampOnView = true;
        public bool ClampOnView
        {
            get => clampOnView;
            set
            {
                clampOnView = value;
                ChangeTargetSize();
            }
        }
        public RectTransform m_Target;
        public Vector2 m_ClampOffset = Vector2.zero;
        RectTransform m_CanvasRect;
        RectTransform m_ThisRect;

        public Vector2 m_OffsetSize = Vector2.zero;
        public E_FitterType m_FitterType;

        void Awake()
        {
            // The object must sit under a Canvas. Clamping uses the root canvas rect, not the
            // nearest canvas.
            m_CanvasRect = transform.GetComponentInParent<Canvas>().rootCanvas.GetComponent<RectTransform>();
            m_ThisRect = GetComponent<RectTransform>();
        }

        public void SetTarget(RectTransform target, E_FitterType fitterType, Vector2? offsetSize = null,
        Vector2? clampOffset = null)
        {
            m_Target = target;
            m_FitterType = fitterType;
            if (offsetSize != null)
                m_OffsetSize = offsetSize.Value;
            if (clampOffset != null)
                m_ClampOffset = clampOffset.Value;
            ChangeTargetSize();
        }
        void ChangeTargetSize()
        {
            if (m_Target == null)
            {
                // Only this component is destroyed; the GameObject stays.
                Destroy(this);
                return;
            }
            // Starting from the target's current sizeDelta leaves the axis that is not fitted
            // unchanged.
            Vector2 delta = m_Target.sizeDelta;
            switch (m_FitterType)
            {
                case E_FitterType.Width:
                    delta.x = m_ThisRect.rect.width + m_OffsetSize.x;
                    if (ClampOnView)
                    {
                        // Example: a width of 300 plus an offset of 20 gives 320. With a canvas
                        // width of 1080 and a clamp offset of -100, the limit is 980, so 320 stays
                        // 320, and 1000 would become 980.
                        delta.x = Mathf.Clamp(delta.x, 0, m_CanvasRect.rect.width + m_ClampOffset.x);
                    }
                    break;
                case E_FitterType.Height:
                    delta.y = m_ThisRect.rect.height + m_OffsetSize.y;
                    if (ClampOnView)
                    {
                        delta.y = Mathf.Clamp(delta.y, 0, m_CanvasRect.rect.height + m_ClampOffset.y);
                    }
                    break;
                case E_FitterType.Full:
                    delta = m_ThisRect.rect.size + m_OffsetSize;
                    if (ClampOnView)
                    {
                        delta.x = Mathf.Clamp(delta.x, 0, m_CanvasRect.rect.width + m_ClampOffset.x);
                        delta.y = Mathf.Clamp(delta.y, 0, m_CanvasRect.rect.height + m_ClampOffset.y);
                    }
                    break;

                default:
                    // Unknown fitter types leave delta as read, so the target keeps its size.
                    break;
            }
            m_Target.sizeDelta = delta;
        }
        void OnRectTransformDimensionsChange()
        {
            ChangeTargetSize();
        }
    }
}
