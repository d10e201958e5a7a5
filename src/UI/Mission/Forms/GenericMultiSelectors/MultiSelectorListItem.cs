using JALNERO.Core.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.Forms.GenericMultiSelectors {
/// <summary>
/// 	a selected item in a multi selector list, with a button to remove it
/// </summary>
	public class MultiSelectorListItem : MonoBehaviour {
        public MultiSelectorListItemReferences references;
        public object dataItem;
        public MultiSelectorController listController;

        //called when the UI object gets created
        public void init(MultiSelectorController newController, object newData) {
            this.listController = newController;
            this.dataItem = newData;
            if (this.dataItem is GameData) {
                this.references.itemNameLabel.text = ((GameData) this.dataItem).displayName;
            } else {
                this.references.itemNameLabel.text = this.dataItem.ToString();
            }

            // Remove before add so the button keeps a single listener.
            this.references.removeButton.onClick.RemoveListener(this.remove);
            this.references.removeButton.onClick.AddListener(this.remove);
        }

        /// <summary>
        /// The change event fires after removal, so listeners see the shorter selection.
        /// </summary>
        public void remove() {
            this.listController.removeSelectedItemFromList(this);
            this.listController.fireValueChangedEvent();
        }

    
    }
}
