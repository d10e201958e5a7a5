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

    public class TMP_InputField : TextInput
    {
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

        [SerializeField]
        private LineType m_LineType = LineType.SingleLine;

        public LineType lineType
        {
            get => m_LineType;
            set => m_LineType = value;
        }
    }

    public class TMP_Dropdown : DropdownBase
    {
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
