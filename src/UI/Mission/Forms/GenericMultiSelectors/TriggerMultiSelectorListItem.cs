/*
 * Keeps one selected-trigger row's label up to date. On each trigger data change it shows the
 * trigger's display name again, but only when the event is about the trigger this row holds.
 */
using JALNERO.Core.Data.DFScript;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.CommonFormElements;
using JALNERO.UI.WindowTools.Window;
using UnityEngine;

namespace JALNERO.Editors.UI.Mission.Forms.GenericMultiSelectors
{
	public class TriggerMultiSelectorListItem : MultiSelectorListItem
	{
		void Awake()
		{
			JALNERO.Service<EditorEvents>.GetInstance().EditorTriggerDataChange += updateListHandler;
		}

		void OnDestroy()
		{
			JALNERO.Service<EditorEvents>.GetInstance().EditorTriggerDataChange -= updateListHandler;
		}

		public void updateListHandler(object sender, JALNERO.Core.Events.Args.EditorEventArgsTrigger e)
		{
			// Other rows get the same event, so the check skips triggers that are not this row's.
			if (e.missionTriggerData == dataItem)
			{
				references.itemNameLabel.text = ((DFScriptController.TriggerData)dataItem).displayName;
			}
		}
	}
}
