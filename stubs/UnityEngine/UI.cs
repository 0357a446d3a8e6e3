// Stand-in for Unity's UI (UnityEngine.UI, and Canvas and CanvasGroup in UnityEngine): the
// components keep their values and raise their events as Unity's do; nothing is drawn or laid out.
using UnityEngine.Events;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        /// <summary>The topmost Canvas up the tree (this one if none is above).</summary>
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                    if (t.GetComponent<Canvas>() is Canvas c) root = c;
                return root;
            }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        static Material s_DefaultMaterial;
        Material m_Material;
        public Color color { get; set; } = Color.white;
        public Material material
        {
            get => m_Material ?? (s_DefaultMaterial ??= new Material(null) { name = "Default UI Material" });
            set => m_Material = value;
        }
        public bool raycastTarget { get; set; } = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Slider : MonoBehaviour
    {
        float m_Value;
        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();
        /// <summary>Clamped to 0..1 (Unity's default range); a change raises onValueChanged.</summary>
        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp01(value);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Toggle : MonoBehaviour
    {
        bool m_IsOn;
        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();
        /// <summary>A change raises onValueChanged.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (value == m_IsOn) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        // The parts of Unity's Scroll View: Viewport, and Content inside it.
        public RectTransform viewport => transform.Find("Viewport") as RectTransform ?? transform as RectTransform;
        public RectTransform content => (transform.Find("Viewport/Content") ?? transform.Find("Content")) as RectTransform;
        public bool horizontal { get; } = true;
        public bool vertical { get; } = true;
        // Kept as set (0 is the left, 1 the top): with no layout there is no content size to scroll.
        public float horizontalNormalizedPosition { get; set; } = 0;
        public float verticalNormalizedPosition { get; set; } = 1;
    }

    public static class LayoutRebuilder
    {
        /// <summary>There are no layout components here, so nothing needs rebuilding.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
