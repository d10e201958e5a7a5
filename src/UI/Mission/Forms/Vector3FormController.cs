/*
 * Form field for a Vector3 typed as three separate numbers. An edit in any of the three inputs
 * raises the change event. getValue parses them with the invariant culture, reading empty or
 * unparsable text as 0. setValue splits a "(x,y,z)" style string back into the inputs.
 */
using System;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.Forms {
    public class Vector3FormController : BaseFormElement {
        [SerializeField]
        public TextMeshProUGUI formName;

        [SerializeField]
        public TMP_InputField inputX;

        [SerializeField]
        public TMP_InputField inputY;

        [SerializeField]
        public TMP_InputField inputZ;

        public new void Awake() {
            // Each input is removed then added, so every one has a single registration.
            this.inputX.onValueChanged.RemoveListener(this.fireValueChangedEvent);
            this.inputY.onValueChanged.RemoveListener(this.fireValueChangedEvent);
            this.inputZ.onValueChanged.RemoveListener(this.fireValueChangedEvent);
            this.inputX.onValueChanged.AddListener(this.fireValueChangedEvent);
            this.inputY.onValueChanged.AddListener(this.fireValueChangedEvent);
            this.inputZ.onValueChanged.AddListener(this.fireValueChangedEvent);
        }

        public Vector3 getValue() {
            // Empty fields are filled with "0" without notifying, so reading the value raises no
            // change event.
            if (this.inputX.text == "") { this.inputX.SetTextWithoutNotify("0"); }
            if (this.inputY.text == "") { this.inputY.SetTextWithoutNotify("0"); }
            if (this.inputZ.text == "") { this.inputZ.SetTextWithoutNotify("0"); }

            float x;
            // Unparsable text reads as 0 but stays shown in the field. Parsing takes the point as
            // the decimal separator whatever the culture, as the stored "x,y,z" text is written.
            if (!float.TryParse(this.inputX.text, NumberStyles.Float, CultureInfo.InvariantCulture, out x)) { x = 0.0f; }

            float y;
            if (!float.TryParse(this.inputY.text, NumberStyles.Float, CultureInfo.InvariantCulture, out y)) { y = 0.0f; }

            float z;
            if (!float.TryParse(this.inputZ.text, NumberStyles.Float, CultureInfo.InvariantCulture, out z)) { z = 0.0f; }

            return new Vector3(x, y, z);
        }
        public void setValue(string stringVersion) {
            // Example: "(1.5, 2, 3)" gives ["1.5", " 2", " 3"]. The leading spaces stay in the
            // fields, and NumberStyles.Float parsing accepts them. The text needs at least two
            // commas, or indexing the pieces throws.
            var pieces = stringVersion.Replace("(", "").Replace(")", "").Split(',');
            // Assigning the text fires the change event, so unchanged pieces are skipped.
            if (this.inputX.text != pieces[0]) { this.inputX.text = pieces[0]; }
            if (this.inputY.text != pieces[1]) { this.inputY.text = pieces[1]; }
            if (this.inputZ.text != pieces[2]) { this.inputZ.text = pieces[2]; }

        }
    }
}
