// Stand-in for TextMesh Pro (TMPro, a Unity package; a host that is not rebuilt): the label, the
// input field and the dropdown. Nothing is drawn. As with UnityEngine.UI, the state is held in
// serialized fields (so Instantiate copies it), the setters fire onValueChanged when the value changes
// and the ...WithoutNotify methods do not; the events are fresh on a clone.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_text = "";

        public virtual string text
        {
            get => m_text;
            set => m_text = value;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField]
        protected string m_Text = "";

        [SerializeField]
        private LineType m_LineType = LineType.SingleLine;

        private readonly OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public OnChangeEvent onValueChanged => m_OnValueChanged;

        public string text
        {
            get => m_Text;
            set => setText(value, true);
        }

        public void SetTextWithoutNotify(string input) => setText(input, false);

        public LineType lineType
        {
            get => m_LineType;
            set => m_LineType = value;
        }

        /// <summary>Being edited: here, while it is the selected object.</summary>
        public bool isFocused => selected;

        private void setText(string value, bool sendCallback)
        {
            if (m_Text == value) return;
            m_Text = value ?? "";
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
        }
    }

    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField]
            private string m_Text;

            public OptionData() { }
            public OptionData(string text) { m_Text = text; }

            public string text
            {
                get => m_Text;
                set => m_Text = value;
            }
        }

        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField]
        private List<OptionData> m_Options = new List<OptionData>();

        [SerializeField]
        private int m_Value;

        private readonly DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options
        {
            get => m_Options;
            set => m_Options = value;
        }

        public DropdownEvent onValueChanged => m_OnValueChanged;

        public int value
        {
            get => m_Value;
            set => setValue(value, true);
        }

        public void SetValueWithoutNotify(int input) => setValue(input, false);

        /// <summary>As TMP's: no change without options or when equal; then clamped to the options.</summary>
        private void setValue(int value, bool sendCallback)
        {
            if (value == m_Value || m_Options.Count == 0) return;
            m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
            if (sendCallback) m_OnValueChanged.Invoke(m_Value);
        }

        public void AddOptions(List<string> options)
        {
            foreach (string option in options) m_Options.Add(new OptionData(option));
        }

        /// <summary>Empties the list and resets the value to 0 without an event, as TMP's does.</summary>
        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
        }

        /// <summary>
        /// The full-screen object behind the open list, under the root canvas: a click on it (its
        /// button) closes the list, here by removing the blocker.
        /// </summary>
        protected virtual GameObject CreateBlocker(Canvas rootCanvas)
        {
            GameObject blocker = new GameObject("Blocker");
            blocker.transform.SetParent(rootCanvas.transform, false);
            blocker.AddComponent<Image>().color = Color.clear;
            blocker.AddComponent<Button>().onClick.AddListener(() => Destroy(blocker));
            return blocker;
        }
    }
}
