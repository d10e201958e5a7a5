/*
 * Inspector-set label and remove button of one selected row; the controller finds this to build
 * its row template.
 */
using JALNERO.Core.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.Forms.GenericMultiSelectors {
	public class MultiSelectorListItemReferences : MonoBehaviour {
        [SerializeField]
        public TextMeshProUGUI itemNameLabel;
        [SerializeField]
        public Button removeButton;

    }
}
