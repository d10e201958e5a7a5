/*
 * Shows and edits the commands linked from one event list, which is a List<Output> field on a
 * GameData object named by eventName. init reads that field by reflection, looks up each output's
 * target command by refName, and creates an editor for it. Adding a command creates a CommandData
 * for the type chosen in the dropdown, fills in its unspecified fields, appends it to the script's
 * commands, and links it with an Output to the "execute" input. Removing a command undoes both
 * steps and destroys its editor. Start reads scriptController, so init must be called before the
 * object's first frame, as the event group list does right after cloning it.
 */
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;
using JALNERO.Core.DFScript.Common;
using JALNERO.Core.GameState;
using JALNERO.UI;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Reflection;

namespace JALNERO.Editors.UI.CommonFormElements.DFScript
{
	public class CommandListController : MonoBehaviour, ICommandListController
	{
		private string eventName;
		public CommandEditorController commandEditorTemplate;
		public List<CommandEditorController> commandEditors = new List<CommandEditorController>();
		public Text eventTitle;

		public Dropdown addCommandDropDown;
		/// <summary>
		/// Kept in step with the dropdown options, so the dropdown's selected index picks the
		/// matching type name.
		/// </summary>
		public List<string> addCommandDropDownOptionValue;
		public GameObject addCommandButtonContainer;
		private DFScriptController scriptController;
		private GameData missionActuator;
		public State state;

		private void Start()
		{
			commandEditorTemplate.gameObject.SetActive(false);

			// Lists every BaseCommand type in the script's command namespace. The type's simple
			// name becomes both the shown label and the stored value.
			var allTypes = DFScriptHelper.getCommandTypesForPool(scriptController.getCommandPoolNamespace());
			var names = new List<string>();
			foreach (var type in allTypes)
			{
				names.Add(type.Name);
				addCommandDropDownOptionValue.Add(type.Name);
			}
			addCommandDropDown.AddOptions(names);
		}

		public void init(
			GameData missionActuator, string eventName, DFScriptController scriptController, State state,
			DFScriptController.CommandData preOpen = null)
		{
			commandEditors.Clear();
			this.missionActuator = missionActuator;
			this.eventName = eventName;
			eventTitle.text = eventName;
			this.scriptController = scriptController;
			this.state = state;

			// eventName must name a public field of type List<Output>. Otherwise GetField returns
			// null or the cast throws.
			var listObj = (List<DFScriptController.Output>)missionActuator.GetType().GetField(eventName).GetValue(missionActuator);
			for (var x = 0; x < listObj.Count; x++)
			{
				// An editor is flagged open only when its command's refName matches the preOpen
				// command.
				addCommandEditor(scriptController.GetCommand(listObj[x].targetRefName),
					(preOpen != null && preOpen.refName == listObj[x].targetRefName));
			}
		}

		public void addCommandButtonClick()
		{
			var mcd = new DFScriptController.CommandData();
			var commandName = addCommandDropDownOptionValue[addCommandDropDown.value];
			mcd.command = commandName;
			CommandInfo.fillUnspecifiedFields(mcd, scriptController.getCommandPool());

			addCommandToData(mcd);
			addCommandEditor(mcd);
		}

		public void addCommandEditor(DFScriptController.CommandData mcd, bool open = false)
		{
			GameObject eecObject = UIController.createFromTemplate(commandEditorTemplate.gameObject);
			var cec = eecObject.GetComponent<CommandEditorController>();
			cec.init(this, scriptController, mcd, state);

			// Editors that are not flagged open get toggleExpand(true), deferred by 0.05 s through
			// LeanTween. The preOpen editor is left as it was created.
			if (!open)
			{
				LeanTween.delayedCall(0.05f, () =>
				{
					cec.toggleExpand(true);
				});
			}

			commandEditors.Add(cec);

			// Keeps the add-command button below the newest editor.
			addCommandButtonContainer.transform.SetAsLastSibling();
		}

		/// <summary>
		/// When several outputs target the same command, only the last one found is removed from
		/// the event list.
		/// </summary>
		public void removeCommand(CommandEditorController cec)
		{

			var field = missionActuator.GetType().GetField(eventName);
			var mcompontents = (List<DFScriptController.Output>)field.GetValue(missionActuator);

			DFScriptController.Output relation = null;
			//remove events
			for (var x = 0; x < mcompontents.Count; x++)
			{
				if (mcompontents[x].targetRefName == cec.commandData.refName)
				{
					relation = mcompontents[x];
				}
			}

			if (relation != null)
			{
				((List<DFScriptController.Output>)field.GetValue(missionActuator)).Remove(relation);
			}


			//remove command
			scriptController.commands.Remove(cec.commandData);
			commandEditors.Remove(cec);
			Destroy(cec.gameObject);
		}

		/// <summary>
		/// The new output links to the command's "execute" input.
		/// </summary>
		public void addCommandToData(DFScriptController.CommandData mcd)
		{
			scriptController.commands.Add(mcd);
			var field = missionActuator.GetType().GetField(eventName);
			((List<DFScriptController.Output>)field.GetValue(missionActuator)).Add(new DFScriptController.Output()
			{
				targetRefName = mcd.refName, targetInputName = "execute"
			});
		}
	}
}
