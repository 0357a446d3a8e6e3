/*
 * Wraps a UI object so that other code reaches its children by path and its text, image, slider
 * and similar components through lookups that are done once and then cached, and animates alpha
 * and slider values with DOTween. GetChild puts an UguiExtend on each child it finds and caches it
 * by path, so calls such as ChangeText(name, text) run child lookup, then component lookup, then
 * the change. CanvasGroup and the My* components are added when missing, while the other component
 * properties return null. A fade always starts from NormalAlpha, so set that first when the start
 * value matters.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MyCore
{
    /// <summary>
    /// 界面物体的扩展：子物体查找（缓存），文字、图片、透明度、滑动条等常用操作，组件的取用（缓存）
    /// </summary>
    public class UguiExtend : MonoExtend
    {
        /// <summary>
        /// Keyed by the path string exactly as passed, so two different strings that reach the same
        /// child are cached separately.
        /// </summary>
        private Dictionary<string, UguiExtend> m_DicChild = new Dictionary<string, UguiExtend>();
        /// <summary>
        /// Stays null until DicImage is first read.
        /// </summary>
        private Dictionary<string, Image> m_DicImage = null;

        private TextMeshProUGUI m_TextMPU = null;
        private Image m_Image = null;
        private RawImage m_RawImage = null;
        private Slider m_Slider = null;
        private Toggle m_Toggle = null;
        private ScrollRect m_ScrollRect = null;
        private TMP_Dropdown m_TmpDropdown = null;
        private TMP_InputField m_TmpInputField = null;
        private CanvasGroup m_CanvasGroup = null;
        private RectTransform m_RectTrans = null;

        private MyDrag m_MyDrag = null;
        private MyHorLayout m_MyHorLayout = null;
        private MyRectFitterGroup m_MyRectFitterGroup = null;

        private float m_NormalAlpha = 1;
        /// <summary>
        /// Both tweens are kept after they finish and are killed explicitly before a new one
        /// replaces them.
        /// </summary>
        Tweener m_TweenerAlpha = null;
        Tweener m_TweenerSlider = null;

        /// <summary>
        /// Subclasses put their setup in OnAwake, which this Awake always calls.
        /// </summary>
        protected void Awake()
        {
            OnAwake();
        }

        protected virtual void OnAwake()
        {

        }

        #region 组件

        // 本物体上的组件，取一次后缓存；add：没有时添加
        T Cached<T>(ref T cache, bool add = false) where T : Component
        {
            // Unity's == treats a destroyed component as null, so a cached component that was
            // destroyed is looked up again.
            if (cache == null)
                cache = GetComponent<T>();
            if (cache == null && add)
                cache = gameObject.AddComponent<T>();
            return cache;
        }

        /// <summary>
        /// 文字，本物体没有时取子物体上的（如按钮的文字）
        /// </summary>
        public TextMeshProUGUI TextMPU
        {
            get
            {
                // Looks on this object first, then in children including inactive ones, and keeps
                // the first match; if none exists the result is null and ChangeText throws a
                // NullReferenceException.
                if (m_TextMPU == null)
                {
                    m_TextMPU = GetComponent<TextMeshProUGUI>();
                    if (m_TextMPU == null)
                        m_TextMPU = GetComponentInChildren<TextMeshProUGUI>(true);
                }
                return m_TextMPU;
            }
        }

        public Image Image => Cached(ref m_Image);

        public RawImage RawImage => Cached(ref m_RawImage);

        public Slider Slider => Cached(ref m_Slider);

        public Toggle Toggle => Cached(ref m_Toggle);

        public ScrollRect ScrollRect => Cached(ref m_ScrollRect);

        public TMP_Dropdown TmpDropdown => Cached(ref m_TmpDropdown);

        public TMP_InputField TmpInputField => Cached(ref m_TmpInputField);

        /// <summary>
        /// 透明度与交互用，没有时添加
        /// </summary>
        public CanvasGroup CanvasGroup => Cached(ref m_CanvasGroup, true);

        public RectTransform RectTrans => Cached(ref m_RectTrans);

        public MyDrag MyDrag => Cached(ref m_MyDrag, true);

        public MyHorLayout MyHorLayout => Cached(ref m_MyHorLayout, true);

        public MyRectFitterGroup MyRectFitterGroup => Cached(ref m_MyRectFitterGroup, true);

        #endregion

        /// <summary>
        /// 子物体（路径或名字，查找方式同 GameTool.GetChild），没有 UguiExtend 则添加；找不到返回 null
        /// </summary>
        public UguiExtend GetChild(string path)
        {
            UguiExtend ex;
            // A cached child whose UguiExtend was destroyed compares equal to null and is looked
            // up again.
            if (m_DicChild.TryGetValue(path, out ex) && ex != null)
                return ex;

            Transform trans = transform.GetChild(path);
            // Callers such as ChangeText(name, text) use the result without a check, so a missing
            // child ends in a NullReferenceException after this warning.
            if (trans == null)
            {
                CoreTool.LogWarning(name + "下不存在" + path);
                return null;
            }
            ex = trans.GetComponent<UguiExtend>();
            if (ex == null)
                ex = trans.gameObject.AddComponent<UguiExtend>();
            // The indexer also overwrites a stale entry left by a destroyed component.
            m_DicChild[path] = ex;
            return ex;
        }

        #region 文字

        public void ChangeText(string text)
        {
            TextMPU.text = text;
        }

        public void ChangeText(string name, string text)
        {
            GetChild(name).ChangeText(text);
        }

        /// <summary>
        /// 在原文字后追加
        /// </summary>
        public void TextAdd(string name, string text)
        {
            // Appends to whatever the child shows now: "ab" followed by TextAdd(name, "c") gives
            // "abc".
            GetChild(name).TextMPU.text += text;
        }

        public string GetText(string name)
        {
            return GetChild(name).TextMPU.text;
        }

        #endregion

        #region 图片

        /// <summary>
        /// 子物体（含自身、未激活的）上的 Image，按物体名，同名取第一个
        /// </summary>
        public Dictionary<string, Image> DicImage
        {
            get
            {
                // Built once, so Images added or renamed later are not in the table.
                if (m_DicImage == null)
                {
                    m_DicImage = new Dictionary<string, Image>();
                    foreach (var image in GetComponentsInChildren<Image>(true))
                    {
                        if (!m_DicImage.ContainsKey(image.name))
                            m_DicImage.Add(image.name, image);
                    }
                }
                return m_DicImage;
            }
        }

        public void ChangeImage(string name, Sprite sprite)
        {
            // Goes through GetChild, not DicImage, so it needs an Image on the named child itself.
            GetChild(name).Image.sprite = sprite;
        }

        #endregion

        #region 显示

        /// <summary>
        /// 显示/隐藏物体本身（执行 OnEnable/OnDisable）
        /// </summary>
        public void SetActive(bool value)
        {
            SetActive(value, true);
        }

        /// <summary>
        /// isGameObject 为 true：显示/隐藏物体本身；
        /// 为 false：物体保持激活、可见，只开关它与子物体的交互和射线检测
        /// （如拖动手牌时的 SelectBar：牌随指针移动，又不挡住下面按钮的 OnDrop）
        /// </summary>
        public void SetActive(bool value, bool isGameObject)
        {
            // The CanvasGroup branch leaves alpha as it is and adds a CanvasGroup if the object
            // has none.
            if (isGameObject)
            {
                gameObject.SetActive(value);
            }
            else
            {
                CanvasGroup.interactable = value;
                CanvasGroup.blocksRaycasts = value;
            }
        }

        /// <summary>
        /// 常态透明度：设置时立即生效，也是 SetDoAlpha 渐变的起点
        /// </summary>
        public float NormalAlpha
        {
            set
            {
                m_NormalAlpha = value;
                CanvasGroup.alpha = value;
            }
        }

        public Tweener TweenerAlpha
        {
            get
            {
                return m_TweenerAlpha;
            }
        }

        //透明度渐变 从NormalAlpha到endValue
        public void SetDoAlpha(float endValue, float time)
        {
            if (m_TweenerAlpha != null)
                m_TweenerAlpha.Kill(false);

            // Each fade restarts from NormalAlpha, not from the current alpha: with NormalAlpha 1
            // and an earlier fade stopped at 0.5, SetDoAlpha(0.2, t) jumps back to 1 and then
            // fades to 0.2.
            CanvasGroup.alpha = m_NormalAlpha;
            m_TweenerAlpha = CanvasGroup.DOFade(endValue, time);
            // Without auto-kill the finished tween stays valid, so TweenerAlpha can still be
            // replayed or rewound after it completes.
            m_TweenerAlpha.SetAutoKill(false);

            // With DOTween's default autoplay the new tween is already running; this starts it
            // only when autoplay is off.
            if (!m_TweenerAlpha.IsPlaying())
                m_TweenerAlpha.Play();
        }

        //滑动条渐变
        public void SetDoSlider(float value, float time)
        {
            // Unlike the fade, DOValue starts from the slider's current value, so a call made
            // halfway from 0 to 1 continues from about 0.5.
            if (m_TweenerSlider != null)
                m_TweenerSlider.Kill(false);

            m_TweenerSlider = Slider.DOValue(value, time);
            m_TweenerSlider.SetAutoKill(false);

            if (!m_TweenerSlider.IsPlaying())
                m_TweenerSlider.Play();
        }

        #endregion

        #region 布局

        /// <summary>
        /// 滚动本物体的 ScrollRect，使 item 处于视口中央（超出范围时停在边上）
        /// </summary>
        public void ScrollToViewCenter(UguiExtend item)
        {
            ScrollRect scroll = ScrollRect;
            RectTransform content = scroll.content;
            // Without a viewport, this object's own rect serves as the visible area.
            RectTransform view = scroll.viewport != null ? scroll.viewport : RectTrans;

            //item 中心在 content 中的位置
            Vector3 itemPos = content.InverseTransformPoint(item.RectTrans.TransformPoint(item.RectTrans.rect.center));
            // itemPos is the item's centre in the content's local space, the same space as
            // contentRect.
            Rect contentRect = content.rect;
            Rect viewRect = view.rect;

            if (scroll.horizontal)
            {
                // Scrollable range; when the content is no wider than the view this is 0 or less
                // and the position is left unchanged.
                float width = contentRect.width - viewRect.width;
                if (width > 0)
                {
                    // Content 1000 wide with xMin 0, view 400, item centre at 700: offset 500,
                    // range 600, position 0.833, so the view starts at 500 and its centre lands on
                    // 700.
                    float offset = itemPos.x - contentRect.xMin - viewRect.width / 2;
                    scroll.horizontalNormalizedPosition = Mathf.Clamp01(offset / width);
                }
            }
            if (scroll.vertical)
            {
                float height = contentRect.height - viewRect.height;
                if (height > 0)
                {
                    // Measured down from the top because vertical position 1 is the top: content
                    // 1000, view 300, item 100 below the top gives offset -50, 1 - (-50/700) is
                    // about 1.07, clamped to 1, so the view stays at the top.
                    float offset = contentRect.yMax - itemPos.y - viewRect.height / 2;
                    scroll.verticalNormalizedPosition = Mathf.Clamp01(1 - offset / height);
                }
            }
        }

        /// <summary>
        /// 重建布局（本帧与帧末各一次）
        /// </summary>
        public void UpdateLayout()
        {
            // Starts a coroutine on this component, so the object must be active when this is
            // called.
            StartCoroutine(GameTool.UpdateLayout(RectTrans));
        }

        #endregion
    }
}
