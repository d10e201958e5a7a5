/*
 * Dropdown form field that keeps objectsFromOptions in step with the dropdown's options, so one
 * index selects both a label and its backing object.
 */
using System.Collections.Generic;
using JALNERO.Editors.UI.CommonFormElements.Replacements;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class DropDownController : BaseFormElement
    {

        public TextMeshProUGUI label;
        public GBDropdown dropDownField;
        public List<object> objectsFromOptions;

        /// <summary>
        /// Finds the dropdown and the first text component among the children, resets the backing
        /// list and the options, and re-binds the int change listener without duplicating it. Run
        /// this before adding options.
        /// </summary>
        public void init()
        {
            dropDownField = this.gameObject.GetComponentInChildren<GBDropdown>();
            label = this.gameObject.GetComponentInChildren<TextMeshProUGUI>();
            objectsFromOptions = new List<object>();

            dropDownField.onValueChanged.RemoveListener(fireValueChangedEvent);
            dropDownField.onValueChanged.AddListener(fireValueChangedEvent);

            dropDownField.options.Clear();
        }


        public void init(string labelText, System.Collections.Generic.List<string> options)
        {

            init();
            this.label.text = labelText;

            


            foreach (string optionName in options)
            {
                objectsFromOptions.Add(optionName);
            }

            dropDownField.AddOptions(options);
        }






        /// <summary>
        /// Selects the option whose label equals the text. With duplicate labels the last one wins,
        /// and no match leaves the selection unchanged.
        /// </summary>
        public virtual void setValue(string stringVersion)
        {

            for (int i = 0; i < dropDownField.options.Count; i++)
            {
                if (dropDownField.options[i].text == stringVersion && dropDownField.value != i)
                {
                    dropDownField.value = i;
                }
            }
        }


        /// <summary>
        /// After the string init the backing objects are strings, so T must be string there or the
        /// cast throws.
        /// </summary>
        public T getValue<T>()
        {
            return (T)objectsFromOptions[dropDownField.value];
        }


    }
}
