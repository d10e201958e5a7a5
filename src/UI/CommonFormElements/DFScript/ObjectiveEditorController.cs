/*
 * Editor for one objective. init stores the owner list, data, script controller and state. It
 * works out which fields to hide, builds forms for the ObjectiveData fields and for the condition
 * class's fields, then fires objective-change and script-change events. formUpdateHandler reads
 * both forms back into ObjectiveData, including condition parameters and item group names,
 * refreshes the description, and fires the same two events, the script one flagged true. The
 * events button opens this objective's event lists in the shared event panel. removeSelf asks the
 * owner list to drop both the editor and the data.
 */
using System;
using System.Collections.Generic;
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;
using JALNERO.Core.GameState;
using JALNERO.Editors.Events;
using JALNERO.Editors.Unity.Mission;
using JALNERO.UI;
using JALNERO.Editors.UI.UITools;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.CommonFormElements.DFScript
{
	public class ObjectiveEditorController : BaseEditor
	{
		public Text objectiveTypeName;

		public EventGroupListController eventGroupListController;
		private IActuatorListController objectivesList;
		public DFScriptController.ObjectiveData objectiveData;
		public SlidingPanelController slidingPanelController;

		public void init(
			IActuatorListController objectivesList, DFScriptController.ObjectiveData objectiveData,
			DFScriptController scriptController, State state)
		{
			this.objectivesList = objectivesList;
			this.objectiveData = objectiveData;
			this.scriptController = scriptController;
			this.state = state;

			var modifiedFieldsToHide = new List<string>();

			//some conditions set this by default, so don't even show in the UI
			if (scriptController.isConditionAlwaysActiveAtStart(objectiveData.conditionType))
			{
				// The flag is written to the data even though the user never sees the field,
				// because it is hidden.
				objectiveData.activeAtStart = true;
				modifiedFieldsToHide.Add("activeAtStart");
			}

			// Combines the condition's own hidden fields with the activeAtStart entry added above.
			modifiedFieldsToHide.AddRange(scriptController.getConditionFieldsToHide(objectiveData.conditionType));

			createFields(modifiedFieldsToHide);
			Service<EditorEvents>.GetInstance().FireEditorObjectiveDataChange(objectiveData);
			Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(scriptController, null, false);
		}

		public void createFields(List<string> fieldsToHide = null)
		{
			var objectiveDataType = objectiveData.GetType();
			createFormForType(objectiveDataType, objectiveData, fieldsToHide);

			// The condition's class is resolved from its fully qualified name. Type.GetType
			// returns null when no loaded type has that name.
			Type conditionType = Type.GetType(scriptController.getFullyQualifiedConditionName(objectiveData.conditionType.ToString()));
			createFormForType(conditionType, objectiveData, fieldsToHide);
			updateDescription(conditionType, objectiveData);
		}

		public override void formUpdateHandler()
		{
			base.formUpdateHandler();

			//update and fire event
			Type objectiveDataType = objectiveData.GetType();
			Dictionary<string, object> objectiveDataValues = getValuesForType(objectiveDataType);
			// The ObjectiveData fields are applied before the condition parameters, so the
			// condition type used below reflects any type value just written.
			applyToGameData(objectiveDataValues, objectiveData);

			Type conditionType = Type.GetType(scriptController.getFullyQualifiedConditionName(objectiveData.conditionType.ToString()));
			Dictionary<string, object> conditionValues = getValuesForType(conditionType);
			applyToCondition(conditionType, conditionValues);
			Service<EditorEvents>.GetInstance().FireEditorObjectiveDataChange(objectiveData);


			updateDescription(conditionType, objectiveData);

			Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(scriptController, null, true);
		}

		public void editEventsButtonClick()
		{
			// Forwards with no command to preopen.
			editEventsButtonClick(null);
		}
		public void editEventsButtonClick(DFScriptController.CommandData preopen = null)
		{
			// The event panel is rebuilt only when it is showing a different objective. For this
			// objective it only switches which command is expanded.
			if (eventGroupListController.conditionData != objectiveData)
			{
				eventGroupListController.init(this.objectiveData, scriptController, state, preopen);
			}
			else
			{
				eventGroupListController.onlyOpen(preopen);
			}

			if (slidingPanelController != null)
			{
				slidingPanelController.slideToSubPanel();
			}
		}

		/// <summary>
		/// The objective-change event fires after the list has removed the data.
		/// </summary>
		public void removeSelf()
		{
			objectivesList.removeActuator(this);
			Service<EditorEvents>.GetInstance().FireEditorObjectiveDataChange(objectiveData);
		}

		private void applyToCondition(Type conditionType, Dictionary<string, object> data)
		{
			objectiveData.parameterData = createParameters(conditionType, data);
			// Item groups are stored only when the condition's form has an "itemGroups" entry, and
			// they are saved by name.
			if (data.ContainsKey("itemGroups"))
			{
				objectiveData.itemGroups = getItemGroupNames((List<ItemGroupData>)data["itemGroups"]);
			}
		}
	}
}
