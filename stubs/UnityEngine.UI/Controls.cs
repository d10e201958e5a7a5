// Stand-in for Unity's UI package (UnityEngine.UI, a host that is not rebuilt): the controls. Each holds
// its state in serialized fields (so Instantiate copies it) and raises its events as Unity's do: the
// setters fire onValueChanged when the value changes, the ...WithoutNotify methods do not. The events
// are created fresh by the field initialisers and are not copied.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }

        /// <summary>True while this object is the selected one of the scene's event system.</summary>
        internal bool selected
        {
            get
            {
                EventSystem system = EventSystem.find();
                return system != null && system.currentSelectedGameObject == gameObject;
            }
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        private readonly ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => m_OnClick;
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField]
        private bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => m_IsOn;
            set => setIsOn(value);
        }

        private void setIsOn(bool value)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            onValueChanged.Invoke(m_IsOn);
        }
    }

    /// <summary>What the UI and TextMesh Pro input fields share: the text and its event.</summary>
    public abstract class TextInput : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField]
        protected string m_Text = "";

        private readonly OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public OnChangeEvent onValueChanged => m_OnValueChanged;

        public string text
        {
            get => m_Text;
            set => setText(value, true);
        }

        public void SetTextWithoutNotify(string input) => setText(input, false);

        /// <summary>Being edited: here, while it is the selected object.</summary>
        public bool isFocused => selected;

        private void setText(string value, bool sendCallback)
        {
            if (m_Text == value) return;
            m_Text = value ?? "";
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
        }
    }

    public class InputField : TextInput
    {
    }

    /// <summary>
    /// What the UI and TextMesh Pro dropdowns share, as Unity's: the value changes only with options
    /// and when it differs, clamped to the options; ClearOptions resets it to 0 without an event.
    /// </summary>
    public abstract class DropdownBase : Selectable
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

        private void setValue(int value, bool sendCallback)
        {
            if (value == m_Value || m_Options.Count == 0) return;
            m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
            if (sendCallback) m_OnValueChanged.Invoke(m_Value);
        }

        public void AddOptions(List<string> options)
        {
            foreach (string text in options) m_Options.Add(new OptionData(text));
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
        }
    }

    public class Dropdown : DropdownBase
    {
    }
}
