/*
 * Form field wrapping a color picker control that starts hidden and is shown with togglePicker.
 * Picker changes update the preview image and fire the change event.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.UI.Extensions.ColorPicker;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class ColorPickerFormController : BaseFormElement
    {

        public Text formName;
        public ColorPickerControl colorPickerControl;
        public Image colorOutput;

        public void Awake()
        {

            // Removing before adding keeps the two listeners from being registered twice.
            colorPickerControl.onValueChanged.RemoveListener(fireValueChangedEvent);
            colorPickerControl.onValueChanged.RemoveListener(updateColor);

            colorPickerControl.onValueChanged.AddListener(fireValueChangedEvent);
            colorPickerControl.onValueChanged.AddListener(updateColor);

            colorPickerControl.gameObject.SetActive(false);
        }


        /// <summary>
        /// Reads the picker's current color, not the preview image.
        /// </summary>
        public Color getValue()
        {

            return colorPickerControl.CurrentColor;

        }



        public void togglePicker()
        {
            colorPickerControl.gameObject.SetActive(!colorPickerControl.gameObject.activeSelf);
        }


        public void hidePicker()
        {
            colorPickerControl.gameObject.SetActive(false);
        }




        public void updateColor(Color c)
        {

            colorOutput.color = c;

        }


        /// <summary>
        /// Parses the RGBA(r, g, b, a) text form by stripping the wrapper and splitting on commas,
        /// so "RGBA(1.000, 0.500, 0.000, 1.000)" gives 1, 0.5, 0 and 1. A part that fails to parse
        /// becomes 0.5, while fewer than four parts throw IndexOutOfRangeException.
        /// </summary>
        public void setValue(string stringVersion)
        {

            string[] splitVals = stringVersion.Replace("RGBA(", "").Replace(")", "").Split(',');

            float r;
            if (!float.TryParse(splitVals[0], out r))
            {
                r = 0.5f;

            }

            float g;
            if (!float.TryParse(splitVals[1], out g))
            {
                g = 0.5f;

            }

            float b;
            if (!float.TryParse(splitVals[2], out b))
            {
                b = 0.5f;

            }

            float a;
            if (!float.TryParse(splitVals[3], out a))
            {
                a = 0.5f;

            }

          


       


            colorPickerControl.CurrentColor = new Color(r, g, b, a);

        }



    }
}
