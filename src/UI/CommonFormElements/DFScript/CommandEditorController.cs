/*
 * Edits a single script command. init caches the command's hidden field names and stores its
 * owner, script controller, state and data. It then finds the command's class by reflection and
 * builds one form for the generic CommandData fields and one for that class's fields. When the
 * user edits the form, formUpdateHandler writes the values back into CommandData, rebuilds
 * parameterData and delay, refreshes the description and the delay badge, and fires a script-data
 * change. The object also listens for external command changes and rebuilds its fields when the
 * change is for its own command. init must run before either path, because both use the references
 * it sets.
 */
using System;
using System.Collections.Generic;
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;
using JALNERO.Core.DFScript.Common;
using JALNERO.Core.Events.Args;
using JALNERO.Core.GameState;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.Mission.Forms;
using JALNERO.Editors.Unity.Mission;
using JALNERO.UI;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.CommonFormElements.DFScript
{
	public class CommandEditorController : BaseEditor
	{
		private ICommandListController commandListController;
		public Text commandTypeName;
		public DFScriptController.CommandData commandData;
		private string commandName;
		private Type commandType;
		public GameObject delayContainer;
		public Text delayText;
		[Header("Mission Editor stuff")]
		public MissionMapEditorManager mapManager;
		public GameObject showOnEditorContainer;
		public Toggle showOnEditorToggle;
		/// <summary>
		/// Set once in init and reused for every rebuild, so external rebuilds hide the same fields
		/// as the first build.
		/// </summary>
		private List<string> fieldsToHideCache;

		protected override void Awake()
		{
			base.Awake();
			// The subscription must be removed in OnDestroy. Otherwise the event service keeps
			// calling this handler after the editor is destroyed.
			Service<EditorEvents>.GetInstance().CommandChangeExternal += externalDataChangeHandler;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			Service<EditorEvents>.GetInstance().CommandChangeExternal -= externalDataChangeHandler;
		}

		private void externalDataChangeHandler(object sender, EditorEventArgsCommand e)
		{
			// Events are shared by all editors, so each editor matches by reference and ignores
			// changes to other commands.
			if (commandData == e.commandData)
			{
				createFields(fieldsToHideCache);
			}
		}

		public void init(
			ICommandListController commandListController, DFScriptController scriptController,
			DFScriptController.CommandData commandData, State state)
		{
			this.fieldsToHideCache = scriptController.getCommandFieldsToHide(commandData.command);
			this.commandListController = commandListController;
			this.scriptController = scriptController;
			this.state = state;
			this.commandData = commandData;

			this.commandName = commandData.command.ToString();
			commandTypeName.text = commandName;

			// The pool string is used as a format pattern, with the command name inserted.
			// Type.GetType returns null if no loaded type has the resulting name.
			commandType = Type.GetType(string.Format(scriptController.getCommandPool(), commandName));
			createFields(fieldsToHideCache);

			// The container is hidden only when both it and a map manager are assigned.
			if (showOnEditorContainer != null && mapManager != null)
			{
				showOnEditorContainer.SetActive(false);
			}
		}

		private void createFields(List<string> fieldsToHide)
		{
			createFormForType(typeof(DFScriptController.CommandData), commandData, fieldsToHide);
			createFormForType(commandType, commandData, fieldsToHide);
			updateDescription(commandType, commandData);

			updateDelay(commandData);
		}

		/// <summary>
		/// Shows the delay badge only when the delay text is not "0". Example: a delay of 1.5 shows
		/// "1.5". A delay of 0, or null data, gives "0" and hides the badge.
		/// </summary>
		private void updateDelay(DFScriptController.CommandData commandData)
		{
			if (commandData != null)
			{
				delayText.text = commandData.delay.ToString();
			}
			else
			{
				delayText.text = "0";
			}

			if (delayText.text == "0")
			{
				delayContainer.SetActive(false);
			}
			else
			{
				delayContainer.SetActive(true);
			}
		}

		/// <summary>
		/// Order matters: the shared CommandData fields are applied first, then the command's own
		/// parameters, and the change event fires last, after the data is complete.
		/// </summary>
		public override void formUpdateHandler()
		{
			base.formUpdateHandler();

			//update and fire event
			Type commandDataType = commandData.GetType();
			Dictionary<string, object> commandDataValues = getValuesForType(commandDataType);
			applyToGameData(commandDataValues, commandData);


			Type resolvedCommandType = Type.GetType(scriptController.getFullyQualifiedCommandName(commandName));
			Dictionary<string, object> commandValues = getValuesForType(resolvedCommandType);
			applyToCommand(resolvedCommandType, commandValues);


			updateDescription(resolvedCommandType, commandData);
			updateDelay(commandData);
			Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(scriptController, commandData, true);
		}

		/// <summary>
		/// The owning list removes the command's data and output link, then destroys this object.
		/// </summary>
		public void removeSelf()
		{
			commandListController.removeCommand(this);
		}

		/// <summary>
		/// parameterData is rebuilt from every value in the form. The dictionary must have a
		/// "delay" entry holding a string, or the lookup or cast throws. Text that does not parse,
		/// such as "abc", gives a delay of 0, while "2" gives 2. float.TryParse uses the current
		/// culture.
		/// </summary>
		private void applyToCommand(Type commandType, Dictionary<string, object> data)
		{
			commandData.parameterData = createParameters(commandType, data);
			float delay;
			if (float.TryParse((string)data["delay"], out delay))
			{
				commandData.delay = delay;
			}
			else
			{
				commandData.delay = 0;
			}
		}
	}
}
