/*
 * Labelled connection point whose port name is copied from its label text and which records a node
 * refName.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class BasePortController : BaseFormElement
    {

        public TextMeshProUGUI label;
        public Image point;
        public string portName;
        public string nodeRefName;



        public void init(string labelText, string refName)
        {
            this.label.text = labelText;
            portName = labelText;
            nodeRefName = refName;
 
        }

        /// <summary>
        /// Returns the point image's transform; the cast yields null when it is not a
        /// RectTransform.
        /// </summary>
        public RectTransform getPortTransform()
        {
            return point.transform as RectTransform;
        }
        

    }
}
