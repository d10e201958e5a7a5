/*
 * Labelled toggle form field whose value is read as a bool and written in its text form.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class CheckboxController : BaseFormElement
    {

        public TextMeshProUGUI label;
        public Toggle toggleField;

        private delegate void valueChangedDelegate();

        public void init(string labelText)
        {



            // Removing before adding keeps repeated init calls from registering the listener
            // twice; the bool overload of fireValueChangedEvent is the one bound.
            toggleField.onValueChanged.RemoveListener(fireValueChangedEvent);
            toggleField.onValueChanged.AddListener(fireValueChangedEvent);

            this.label.text = labelText;
        }


        /// <summary>
        /// Accepts True, true or 1 and False, false, 0, empty or null; any other string leaves the
        /// toggle as it is. A value is assigned only when it differs from the current one.
        /// </summary>
        public virtual void setValue(string stringVersion)
        {

            if (stringVersion == "True" || stringVersion == "true" || stringVersion == "1")
            {
                if (!toggleField.isOn)
                {
                    toggleField.isOn = true;
                }

            }
            else if(stringVersion == "False" || stringVersion == "false" || stringVersion == "0" || stringVersion == "" || stringVersion == null)
            {

                if (toggleField.isOn)
                {
                    toggleField.isOn = false;
                }

            }
        }

        public bool getValue()
        {
            return toggleField.isOn;
        }




    }
}
