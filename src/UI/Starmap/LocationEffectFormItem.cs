/*
 * A form row that pairs a checkbox with a location effect; init shows the effect's display name on
 * the label and keeps a reference to the effect.
 */
using JALNERO.Core.Data;
using JALNERO.Editors.UI.CommonFormElements;
using JALNERO.Service;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Starmap {
    public class LocationEffectFormItem : MonoBehaviour {

        public TextMeshProUGUI label;
        public Toggle checkBox;
        public LocationEffect locationEffect;

        internal void init(LocationEffect locationEffect) {
            label.text = locationEffect.displayName;
            this.locationEffect = locationEffect;
        }
    }
}
