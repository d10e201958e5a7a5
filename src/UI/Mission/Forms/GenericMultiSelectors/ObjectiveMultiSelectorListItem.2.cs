using JALNERO.Core.Data.DFScript;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.CommonFormElements;
using JALNERO.UI.WindowTools.Window;
using UnityEngine;

namespace JALNERO.Editors.UI.Mission.Forms.GenericMultiSelectors
{
	/// <summary>
	/// List entry for one selected objective; it renames its label when that same objective object
	/// reports a data change.
	/// </summary>
	public class ObjectiveMultiSelectorListItem : MultiSelectorListItem
	{
		void Awake()
		{
			JALNERO.Service<EditorEvents>.GetInstance().EditorObjectiveDataChange += updateListHandler;
		}

		void OnDestroy()
		{
			JALNERO.Service<EditorEvents>.GetInstance().EditorObjectiveDataChange -= updateListHandler;
		}

		public void updateListHandler(object sender, JALNERO.Core.Events.Args.EditorEventArgsObjective e)
		{
			// Reference comparison, so only the entry holding this exact objective instance
			// updates.
			if (e.objectiveData == dataItem)
			{
				references.itemNameLabel.text = ((DFScriptController.ObjectiveData)dataItem).displayName;
			}
		}
	}
}
