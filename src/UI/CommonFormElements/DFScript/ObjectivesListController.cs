/*
 * Keeps a list of objective editors matched to the script's objectives. init discards any existing
 * editors and creates one for each objective. The add dropdown offers condition types for mission
 * or campaign scripts, with the "Condition" suffix removed. Choosing one appends a new
 * ObjectiveData before its editor is built, so the data stays even if the editor fails. Each add
 * or remove rebuilds the dropdown. Outside code can find the objective that owns a command by
 * refName and open its event editor.
 */
using System;
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;
using JALNERO.Core.GameState;
using JALNERO.Editors.Events;
using JALNERO.UI;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace JALNERO.Editors.UI.CommonFormElements.DFScript
{
	public class ObjectivesListController : MonoBehaviour, IActuatorListController
	{
		public ObjectiveEditorController objectiveEditorTemplate;

		public GameObject addObjectiveButtonContainer;
		public Dropdown addObjectiveDropDown;
		public List<ObjectiveEditorController> objectiveEditors;
		public DFScriptController scriptController;

		public State state;

		/// <summary>
		/// ClearOptions comes first, so repeated rebuilds replace the options instead of adding to
		/// them.
		/// </summary>
		private void initAddDropDown()
		{
			addObjectiveDropDown.ClearOptions();

			var allTypes = new List<Type>();

			// Any other controller type gets an empty list, and so an empty dropdown.
			if (scriptController is MissionData)
			{
				allTypes = DFScriptHelper.getActuatorTypesForBase(
					typeof(JALNERO.Core.DFScript.Missions.Conditions.BaseMissionCondition), scriptController);
			}
			else if (scriptController is CampaignData)
			{
				allTypes = DFScriptHelper.getActuatorTypesForBase(
					typeof(JALNERO.Core.DFScript.Campaigns.Conditions.BaseCampaignCondition), scriptController);
			}

			var names = new List<string>();
			foreach (var type in allTypes)
			{
				// Strips the suffix the same way the helper does, so "KillCondition" shows as
				// "Kill". The shown text later becomes the new objective's conditionType.
				names.Add(type.Name.Substring(0, type.Name.LastIndexOf("Condition")));
			}
			addObjectiveDropDown.AddOptions(names);


			var scrollrects = gameObject.GetComponentsInChildren<ScrollRect>();
			//refresh mask
			for (var x = 0; x < scrollrects.Length; x++)
			{
				scrollrects[x].viewport.gameObject.SetActive(false);
				scrollrects[x].viewport.gameObject.SetActive(true);
			}
		}

		private void Start()
		{
			objectiveEditorTemplate.gameObject.SetActive(false);
		}

		public void init(DFScriptController scriptController, State state)
		{
			// The list may be null when nothing assigned it, so it is created before first use.
			if (objectiveEditors == null)
			{
				objectiveEditors = new List<ObjectiveEditorController>();
			}

			this.scriptController = scriptController;
			this.state = state;

			removeAllEditors();
			for (var x = 0; x < scriptController.objectives.Count; x++)
			{
				addObjectiveEditor(scriptController.objectives[x]);
			}

			initAddDropDown();
		}


		public void addObjectiveButtonClick()
		{
			var mod = new DFScriptController.ObjectiveData();
			// The option text is stored as the condition type. The objective is added to the data
			// before its editor is built.
			mod.conditionType = addObjectiveDropDown.options[addObjectiveDropDown.value].text;

			scriptController.objectives.Add(mod);
			addObjectiveEditor(mod);
		}

		private void addObjectiveEditor(DFScriptController.ObjectiveData mo)
		{
			GameObject oecObject = UIController.createFromTemplate(objectiveEditorTemplate.gameObject);
			var oec = oecObject.GetComponent<ObjectiveEditorController>();
			try
			{
				oec.init(this, mo, scriptController, state);
			}
			catch (Exception e)
			{
				// An objective whose editor can't be built is reported and skipped, as the node
				// graph does, so the rest of the script still loads.
				Destroy(oecObject);
				Service<EditorEvents>.GetInstance().FireEditorException("Unable to create editor for Objective: " + mo.displayName + " (" + mo.conditionType + ")", e);
				return;
			}

			// Reached only when init succeeded, so failed editors are never tracked.
			objectiveEditors.Add(oec);

			addObjectiveButtonContainer.transform.SetAsLastSibling();

			initAddDropDown();
		}

		/// <summary>
		/// Casts to ObjectiveEditorController, so any other BaseEditor throws InvalidCastException.
		/// The editor is removed first, then its objective data.
		/// </summary>
		public void removeActuator(BaseEditor oec)
		{
			removeEditor((ObjectiveEditorController)oec);
			scriptController.objectives.Remove(((ObjectiveEditorController)oec).objectiveData);
			initAddDropDown();
		}

		public void removeEditor(ObjectiveEditorController oec)
		{
			objectiveEditors.Remove(oec);
			Destroy(oec.gameObject);
		}

		public void removeAllEditors()
		{
			// Iterates over a copy, because removeEditor removes items from objectiveEditors.
			var objectiveEditorList = new List<ObjectiveEditorController>(objectiveEditors);

			for (var x = 0; x < objectiveEditorList.Count; x++)
			{
				removeEditor(objectiveEditorList[x]);
			}
			initAddDropDown();
		}


		/// <summary>
		/// Returns the first editor whose objective holds the command's refName, or null if none
		/// does.
		/// </summary>
		private ObjectiveEditorController getEditorForCommand(DFScriptController.CommandData commandData)
		{
			for (var x = 0; x < objectiveEditors.Count; x++)
			{
				if (objectiveEditors[x].objectiveData.hasCommand(commandData.refName))
				{
					return objectiveEditors[x];
				}
			}

			return null;
		}

		public bool containsCommand(DFScriptController.CommandData commandData)
		{
			if (getEditorForCommand(commandData) != null)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Does nothing when no objective owns the command.
		/// </summary>
		public void openEventEditor(DFScriptController.CommandData commandData)
		{
			var oec = getEditorForCommand(commandData);
			if (oec != null)
			{
				oec.editEventsButtonClick(commandData);
			}
		}
	}
}
