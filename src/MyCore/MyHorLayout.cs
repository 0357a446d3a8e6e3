/*
 * Lays out UguiExtend items in one horizontal row centred on this RectTransform. The item scale
 * comes from the panel height divided by the item rect height. When the row is wider than the
 * panel, a gap scale below 1 shrinks both the item size and the spacing, each raised to its own
 * exponent. Slot positions are cached per item count and cleared when the gap, the item rect or
 * the panel's size changes. RefreshPanel reparents and scales every item, then tweens it to its
 * slot over MoveTime.
 * Awake must run before any other member is used.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json.Linq;
using UnityEngine;
namespace MyCore
{
    public class MyHorLayout : MonoBehaviour
    {
        private List<UguiExtend> m_Items;
        Vector3 ItemScale = Vector3.one;
        float m_GapScale = 1;
        /// <summary>
        /// Maps an item count to that count's unscaled local slot positions, so each count is
        /// computed once until ResetDicPos clears the cache.
        /// </summary>
        private Dictionary<int, List<Vector2>> m_DicPos;
        private float m_GapOffset;
        private float m_MoveTime;
        RectTransform m_Rect;
        private float heightScaleForce = 1;
        private float widthScaleForce = 1;
        private float gapScaleForce = 1;
        Rect m_ItemRect;
        private List<Vector2> ItemPos
        {
            get
            {
                int count = m_Items.Count;
                if (!m_DicPos.ContainsKey(count))
                {
                    m_DicPos[count] = new List<Vector2>();
                    for (int i = 0; i < count; i++)
                    {
                        // Slots are centred on x = 0. With an item width of 100 and a gap of 10,
                        // three items sit at -110, 0 and 110. Four items use i - 1.5 and sit at
                        // -165, -55, 55 and 165.
                        float x = (i - (count - 1) / 2f) * (ItemWidth + m_GapOffset);
                        m_DicPos[count].Add(new Vector2(x, 0));
                    }
                }
                return m_DicPos[count];
            }
        }
        public List<UguiExtend> Items
        {
            get => m_Items;
            set => m_Items = value;
        }
        /// <summary>
        /// 间隔
        /// </summary>
        public float GapOffset
        {
            get => m_GapOffset;
            set
            {
                m_GapOffset = value;
                ResetDicPos();
            }
        }
        /// <summary>
        /// 动画时间
        /// </summary>
        public float MoveTime
        {

            get => m_MoveTime;
            set => m_MoveTime = value;
        }
        public Rect ItemRect
        {
            get => m_ItemRect;
            set
            {
                m_ItemRect = value;
                ResetDicPos();
            }
        }

        /// <summary>
        /// The width already includes the height-based ItemScale, so cached spacing grows with the
        /// panel height.
        /// </summary>
        float ItemWidth => m_ItemRect.width * ItemScale.x;


        void Awake()
        {
            m_Items = new List<UguiExtend>();
            m_DicPos = new Dictionary<int, List<Vector2>>();
            m_Rect = GetComponent<RectTransform>();
        }
        /// <summary>
        /// 在显示规定时调用
        /// </summary>
        void ResetDicPos()
        {
            // Example: a panel height of 200 and an item height of 100 with force 1 give a scale
            // of 2. With force 0.5 the scale is about 1.414.
            float itemScale = Mathf.Pow(m_Rect.rect.height / m_ItemRect.height, heightScaleForce);
            ItemScale = new Vector3(itemScale, itemScale, 1);
            m_DicPos.Clear();
            RefreshPanel();
        }

        void OnRectTransformDimensionsChange()
        {
            // A new height rescales the items and their cached slots; the items are reapplied once
            // more when the size change also altered the gap scale.
            ResetDicPos();
            if (RefreshGapScale())
            {
                RefreshPanel();
            }
        }
        bool RefreshGapScale()
        {
            //横向间隔变化检测
            float ratio = (m_Rect.rect.width) / ((ItemWidth + m_GapOffset) * m_Items.Count);
            ratio = Mathf.Clamp01(ratio);
            if (ratio != m_GapScale)
            {
                m_GapScale = ratio;
                return true;
            }
            return false;

        }

        public void SetLayout(GameObject itemPrefab, float gapOffset = 0, float heightScaleForce = 1f,
            float widthScaleForce = 1, float gapScaleForce = 1)
        {
            // The fields are set directly so the cache is rebuilt once here, not once per setter.
            m_GapOffset = gapOffset;
            m_ItemRect = itemPrefab.GetComponent<RectTransform>().rect;
            this.widthScaleForce = widthScaleForce;
            this.heightScaleForce = heightScaleForce;
            this.gapScaleForce = gapScaleForce;
            ResetDicPos();
        }
        public void SetDoTween(float moveTime)
        {
            MoveTime = moveTime;
        }
        public bool Add(UguiExtend ex)
        {
            // Without a prior SetLayout, the first item's rect becomes the item size, and the
            // setter rebuilds the cache.
            if (m_ItemRect == new Rect())
            {
                ItemRect = ex.RectTrans.rect;
            }
            if (!m_Items.Contains(ex))
            {
                m_Items.Add(ex);
                ex.transform.SetParent(transform);
                ex.transform.localScale = ItemScale;
                // The result is ignored because RefreshPanel runs whether or not the gap scale
                // changed.
                RefreshGapScale();
                RefreshPanel();
                return true;
            }
            return false;
        }

        public void Add<T>(IEnumerable<T> ex) where T : UguiExtend
        {
            foreach (var item in ex)
            {
                Add(item);
            }
        }
        public bool Remore(UguiExtend ex)
        {
            if (m_Items.Contains(ex))
            {
                m_Items.Remove(ex);
                RefreshGapScale();
                RefreshPanel();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The items are removed one by one, then the row is refreshed once. Removed items keep
        /// their parent, scale and position.
        /// </summary>
        public void Remore<T>(IEnumerable<T> ex) where T : UguiExtend
        {
            foreach (var item in ex)
            {
                m_Items.Remove(item);
            }
            RefreshGapScale();
            RefreshPanel();
        }
        public void Clear()
        {
            // Only the list is emptied. No refresh runs, and the items stay where they are.
            m_Items.Clear();
        }
        public void RefreshPanel()
        {
            for (int i = 0; i < m_Items.Count; i++)
            {
                m_Items[i].transform.SetParent(transform);
                m_Items[i].transform.SetAsLastSibling();
                // Example: an ItemScale of 2 with a gap scale of 0.625 and widthScaleForce 1 gives
                // a scale of 1.25, and gapScaleForce applies the same shrink to the cached slot.
                m_Items[i].transform.localScale = ItemScale * Mathf.Pow(m_GapScale,widthScaleForce);
                var pos = ItemPos[i] * Mathf.Pow(m_GapScale,gapScaleForce);
                m_Items[i].SetDoLocalMove(pos, m_MoveTime);
            }
        }
    }
}
