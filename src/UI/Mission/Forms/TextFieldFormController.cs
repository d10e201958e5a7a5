/*
 * Form field for one line of text. Every edit to the input raises the form's change event, and
 * getValue reads the input's text as is.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.Forms {
	public class TextFieldFormController : BaseFormElement {
        [SerializeField]
        public TextMeshProUGUI formName;

        [SerializeField]
        public TMP_InputField textField;

        public new void Awake() {
            // Removing first keeps a single runtime registration of the handler.
            this.textField.onValueChanged.RemoveListener(this.fireValueChangedEvent);
            this.textField.onValueChanged.AddListener(this.fireValueChangedEvent);
        }

        public string getValue() {
            return this.textField.text;
        }
        public void setValue(string stringVersion) {
            // Assigning the text triggers onValueChanged and so the change event. The check skips
            // that when the text is already equal.
            if (this.textField.text != stringVersion) {
                this.textField.text = stringVersion;
            }
        }
    }
}
