using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.UI.Animation
{
    /// <summary>
    /// Prints a text into the label of its object: a TextMesh Pro text when there is one, else a
    /// plain Text, added when the object has none. The text is printed whole at once.
    /// </summary>
    public class TextPrinter : MonoBehaviour
    {
        [SerializeField]
        private string printedText = "";

        public string text
        {
            get => printedText;
            set => setText(value);
        }

        public void setText(string newText)
        {
            printedText = newText ?? "";
            TMP_Text tmpLabel = GetComponent<TMP_Text>();
            if (tmpLabel != null)
            {
                tmpLabel.text = printedText;
                return;
            }
            Text label = GetComponent<Text>();
            if (label == null)
            {
                label = gameObject.AddComponent<Text>();
            }
            label.text = printedText;
        }
    }
}
