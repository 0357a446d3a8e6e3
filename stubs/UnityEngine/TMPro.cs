// Stand-in for TextMesh Pro (TMPro): the text component, the input field and the dropdown. They keep
// their values and raise onValueChanged on a change, as TextMesh Pro does; nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        public string text { get; set; } = "";
        public float fontSize { get; set; } = 36;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : MonoBehaviour
    {
        string m_Text = "";
        public UnityEvent<string> onValueChanged { get; } = new UnityEvent<string>();
        /// <summary>A change raises onValueChanged; null becomes "".</summary>
        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (value == m_Text) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class TMP_Dropdown : MonoBehaviour
    {
        public class OptionData
        {
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }

        List<OptionData> m_Options = new List<OptionData>();
        int m_Value;
        public List<OptionData> options => m_Options;
        public UnityEvent<int> onValueChanged { get; } = new UnityEvent<int>();

        /// <summary>The child "Label" that shows the chosen option.</summary>
        public TMP_Text captionText => transform.Find("Label").GetComponent<TMP_Text>();

        /// <summary>Clamped to the options; a change raises onValueChanged. No options: no change.</summary>
        public int value
        {
            get => m_Value;
            set
            {
                if (m_Options.Count == 0 || (value = Mathf.Clamp(value, 0, m_Options.Count - 1)) == m_Value) return;
                m_Value = value;
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }
        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }
        public void AddOptions(List<string> options)
        {
            m_Options.AddRange(options.Select(o => new OptionData(o)));
            RefreshShownValue();
        }
        void RefreshShownValue() =>
            captionText.text = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value].text : "";

        // A copy gets its own options.
        internal override void OnCloned() => m_Options = m_Options.Select(o => new OptionData(o.text)).ToList();
    }
}
