/*
 * Base for editor form fields that exposes a single parameterless onValueChanged event.
 */
using UnityEngine;
using UnityEngine.Events;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class BaseFormElement : MonoBehaviour
    {

        public UnityEvent onValueChanged = new UnityEvent();



        public void fireValueChangedEvent()
        {

            onValueChanged.Invoke();
        }


        /// <summary>
        /// The typed overloads ignore their argument so they can be added as listeners to Toggle,
        /// dropdown and color picker events of that type.
        /// </summary>
        public void fireValueChangedEvent(bool val)
        {

            onValueChanged.Invoke();
        }


        public void fireValueChangedEvent(int val)
        {

            onValueChanged.Invoke();
        }


        public void fireValueChangedEvent(string val)
        {

            onValueChanged.Invoke();
        }


        public void fireValueChangedEvent(Color val)
        {

            onValueChanged.Invoke();
        }


    }
}
