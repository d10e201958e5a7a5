/*
 * Inspector-set parts of a multi-selector: the title label filled by init, the row references, and
 * the drop-down filled with not-yet-chosen items.
 */
using JALNERO.Editors.UI.CommonFormElements.Replacements;
using JALNERO.Editors.UI.Files;
using JALNERO.Editors.UI.Mission.Forms;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.Forms.GenericMultiSelectors {
	public class MultiSelectorReferences : MonoBehaviour {
        [SerializeField]
        public TextMeshProUGUI formName;
        [SerializeField]
        public MultiSelectorListItemReferences multiSelectorListItemReferences;
        [SerializeField]
        public GBDropdown dropDown;

    }
}
