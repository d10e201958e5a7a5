/*
 * Lets the user pick several triggers of a DFScript from a dropdown and keeps that selection in
 * step with the script's trigger list. On init, the stored reference names are turned into trigger
 * objects. Every trigger data change event then runs the shared update handler, so the dropdown
 * and the selected rows are rebuilt. The handler is subscribed in Awake and removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALNERO.Core.Data.DFScript;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.CommonFormElements;
using JALNERO.UI.WindowTools.Window;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.Forms.GenericMultiSelectors
{
	public class TriggerMultiSelectorController : MultiSelectorController
	{
		new void Awake()
		{
			// These hide the base Awake and OnDestroy instead of overriding them, so the subscribe
			// and unsubscribe here must stay paired.
			JALNERO.Service<EditorEvents>.GetInstance().EditorTriggerDataChange += updateTriggerListHandler;
		}

		new void OnDestroy()
		{
			JALNERO.Service<EditorEvents>.GetInstance().EditorTriggerDataChange -= updateTriggerListHandler;
		}

		public override Type GetListItemControllerType()
		{
			return typeof(TriggerMultiSelectorListItem);
		}


		public override void init(string labelText, DFScriptController dfScript, List<string> selectedItemsStr)
		{
			base.init(labelText, dfScript, selectedItemsStr);

			// Each stored name is matched against every trigger. A name with no matching trigger
			// is dropped, and a name shared by two triggers adds both.
			for (int i = 0; i < selectedItemsStr.Count; i++)
			{
				for (int j = 0; j < dfScript.triggers.Count; j++)
				{
					if (dfScript.triggers[j].refName == selectedItemsStr[i])
					{
						selectedItems.Add(dfScript.triggers[j]);
					}
				}
			}

			updateListHandler(null, null);
		}

		public void updateTriggerListHandler(object sender, JALNERO.Core.Events.Args.EditorEventArgsTrigger e)
		{
			updateListHandler(null, null);
		}

        public override void updateDropDownList()
		{
			List<DFScriptController.TriggerData> triggers = dfScriptController.triggers;
			List<string> dropDownStr = new List<string>();
			// The placeholder sits at option 0, so dropDownItems[i] belongs to dropdown option i +
			// 1; the value is reset to 0 after filling.
			dropDownStr.Add("<Select>");
			dropDownItems.Clear();
			for (int i = 0; i < triggers.Count; i++)
			{
				// Already selected triggers are left out, so a trigger cannot be picked twice.
				if (!selectedItems.Contains(triggers[i]))
				{
					dropDownItems.Add(triggers[i]);
					dropDownStr.Add(triggers[i].displayName);
				}
			}


			multiSelectorReferences.dropDown.options.Clear();
			multiSelectorReferences.dropDown.AddOptions(dropDownStr);
			multiSelectorReferences.dropDown.value = 0;
		}
        
		public override void updateSelectedsList()
		{
			// For example, with selected [A, B] and script triggers [A, C], B is removed both from
			// selectedItems and from its UI row.
			List<System.Object> toRemove = new List<System.Object>();
			//Remove not found selected triggers in the actual Mission controller, and update the logic list
			for (int i = 0; i < selectedItems.Count; i++)
			{
				if (!dfScriptController.triggers.Contains(selectedItems[i]))
				{
					toRemove.Add(selectedItems[i]);
				}
			}

			for (int i = 0; i < toRemove.Count; i++)
			{
				selectedItems.Remove(toRemove[i]);
			}



			// Collects the data items that already have a row, so that only selections without a
			// row get a new one.
			List<System.Object> selectedItemsUICurrentList = new List<System.Object>();
			for (int i = 0; i < selectedItemsUI.Count; i++)
			{
				selectedItemsUICurrentList.Add(selectedItemsUI[i].dataItem);
			}

			List<System.Object> toAdd = new List<System.Object>();

			for (int i = 0; i < selectedItems.Count; i++)
			{
				if (!selectedItemsUICurrentList.Contains(selectedItems[i]))
				{
					toAdd.Add(selectedItems[i]);
				}
			}

			for (int i = 0; i < toRemove.Count; i++)
			{
				removeSelectedItemFromList(toRemove[i]);
			}

			for (int i = 0; i < toAdd.Count; i++)
			{
				addSelectedItemToList(toAdd[i]);
			}
		}



	}
}
