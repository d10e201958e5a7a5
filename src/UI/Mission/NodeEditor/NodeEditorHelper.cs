/*
 * Builds and manages a node-graph editor for a script controller's objectives, triggers, mission
 * timers and commands, with each node shown as a window in a zoomable scroll view. The editors
 * dictionary maps each node's editor to its window and is the registry that lookups, removal,
 * cloning and drag handling all go through. setupFromMissionData runs as a coroutine that rebuilds
 * every node from the data over several frames, restores saved positions and open states, and only
 * then initialises connectors. Node moves, collapse toggles and drags write positions back into
 * the controller's editorInfo.nodePositions, keyed by refName. Menu choices, clone and remove
 * change both the controller's lists and the registry together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JALNERO.Core;
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;
using JALNERO.Core.DFScript;
using JALNERO.Core.DFScript.Campaigns;
using JALNERO.Core.DFScript.Campaigns.Conditions;
using JALNERO.Core.DFScript.Common;
using JALNERO.Core.DFScript.Missions;
using JALNERO.Core.DFScript.Missions.Conditions;
using JALNERO.Core.Events.Args;
using JALNERO.Core.GameState;
using JALNERO.Core.Supervisor;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.CommonFormElements;
using JALNERO.Editors.UI.CommonFormElements.DFScript;
using JALNERO.Editors.UI.Mission.Forms;
using JALNERO.UI.WindowTools.Window;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

namespace JALNERO.Editors.UI.Mission.NodeEditor
{
	public partial class NodeEditorHelper : IWindowHelper, IActuatorListController, ICommandListController
	{

		/// <summary>
		/// One entry of the right-click "add node" menu. nodeType picks which branch
		/// menuOptionSelected takes. conditionType is set only for objective and trigger entries,
		/// commandType only for command entries, and a timer entry sets neither.
		/// </summary>
		public class NodeEditorMenuItem
		{
			public Type nodeType;
			public Type conditionType;
			public Type commandType;
		}

		/// <summary>
		/// Passed to every editor's init. It is assigned only by setupFromMissionData.
		/// </summary>
		public State state;
		/// <summary>
		/// The script whose lists this helper edits. Every add, clone and remove reads it, so it
		/// must be set by setupFromMissionData before any of those run.
		/// </summary>
		public DFScriptController scriptController;
		public WindowController nodeEditorWindow;
		private NodeTemplates nodeTemplates;
		private NodeConnectorHelper nodeConnectorHelper;
		/// <summary>
		/// Registry of live nodes, mapping editor to window. An editor is added only after its
		/// window and init succeed. Lookups by window or refName scan it linearly.
		/// </summary>
		public Dictionary<BaseEditor, WindowController> editors = new Dictionary<BaseEditor, WindowController>();
		/// <summary>
		/// Starts true and stays false only while setupFromMissionData is running.
		/// </summary>
		public bool setupComplete = true;
		/// <summary>
		/// Fraction from 0 to 1 of setup items processed. It is updated only when the coroutine
		/// yields for a new frame.
		/// </summary>
		[NonSerialized] public float setupProgress;
		/// <summary>
		/// Seconds used both as the scroll tween duration and as the delay before the highlight
		/// pulse, so the pulse starts when the scroll ends.
		/// </summary>
		private float focusTime = 0.3f;
		/// <summary>
		/// Per-frame time budget for setup, in seconds (14 ms). Once it is exceeded, the coroutine
		/// yields until the next frame.
		/// </summary>
		private float maxFrameWait = 0.014f;
		/// <summary>
		/// Looked up once on the first Update and then cached.
		/// </summary>
		private EventSystem eventSystem;
		private GameObject eventSystemObject;
		private InputField eventSystemTextField;
		private TMP_InputField eventSystemTMPTextField;
		/// <summary>
		/// Recomputed every Update. It is false while a text field has keyboard focus, so typing
		/// "h" in a field does not trigger the jump shortcut.
		/// </summary>
		private bool shortcutsAvailable = true;

		/// <summary>
		/// The window must carry a NodeTemplates component. Listening to scroll changes lets node
		/// labels rescale as the view moves or zooms.
		/// </summary>
		public NodeEditorHelper(WindowController nodeWindow)
		{
			nodeEditorWindow = nodeWindow;
			nodeTemplates = nodeWindow.GetComponent<NodeTemplates>();
			nodeConnectorHelper = new NodeConnectorHelper(this);
			nodeWindow.scrollRect.onValueChanged.AddListener(scrollHandler);
		}

		/// <summary>
		/// Must be paired with unregisterEvents, because both this helper and its connector helper
		/// subscribe to a shared service.
		/// </summary>
		public void registerEvents()
		{
			Service<EditorEvents>.GetInstance().EditorCollapseToggle += editorCollapseToggleHandler;
			nodeConnectorHelper.registerEvents();
		}

		public void unregisterEvents()
		{
			Service<EditorEvents>.GetInstance().EditorCollapseToggle -= editorCollapseToggleHandler;
			nodeConnectorHelper.unregisterEvents();
		}

		/// <summary>
		/// Runs on every scroll rect change. Only nodes whose data has showLabel set get their
		/// NodeLabelHelper rescaled.
		/// </summary>
		private void scrollHandler(Vector2 scrollPosition)
		{
			foreach (KeyValuePair<BaseEditor, WindowController> val in editors)
			{
				if (val.Key.dataSource.showLabel)
				{
					val.Value.GetComponentInChildren<NodeLabelHelper>().updateScale();
				}
			}
		}

		/// <summary>
		/// Keys are menu paths with a backslash between the group and the type name, for example
		/// "Command\X" for a command type named X. The same condition types fill both the Objective
		/// and Trigger groups. Only mission scripts get a Timer entry, and a controller that is
		/// neither mission nor campaign gets an empty menu. Dictionary.Add throws if two types
		/// share a name within one group.
		/// </summary>
		public Dictionary<string, object> getMenuData()
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			if (this.scriptController is MissionData)
			{
				List<Type> triggerTypes = DFScriptHelper.getActuatorTypesForBase(typeof(BaseMissionCondition), scriptController);
				List<Type> commandTypes = DFScriptHelper.getCommandTypesForPool("JALNERO.Core.DFScript.Missions.Commands");
				for (int j = 0; j < triggerTypes.Count; j++)
				{
					result.Add("Objective\\" + triggerTypes[j].Name, new NodeEditorMenuItem
					{
						nodeType = typeof(IMissionObjective),
						conditionType = triggerTypes[j]
					});
				}
				for (int j = 0; j < triggerTypes.Count; j++)
				{
					result.Add("Trigger\\" + triggerTypes[j].Name, new NodeEditorMenuItem
					{
						nodeType = typeof(IMissionTrigger),
						conditionType = triggerTypes[j]
					});
				}
				for (int j = 0; j < commandTypes.Count; j++)
				{
					result.Add("Command\\" + commandTypes[j].Name, new NodeEditorMenuItem
					{
						nodeType = typeof(BaseCommand),
						commandType = commandTypes[j]
					});
				}
				result.Add("Timer", new NodeEditorMenuItem
				{
					nodeType = typeof(MissionTimer)
				});
			}
			else if (this.scriptController is CampaignData)
			{
				List<Type> triggerTypes = DFScriptHelper.getActuatorTypesForBase(typeof(BaseCampaignCondition), scriptController);
				List<Type> commandTypes = DFScriptHelper.getCommandTypesForPool("JALNERO.Core.DFScript.Campaigns.Commands");
				for (int j = 0; j < triggerTypes.Count; j++)
				{
					result.Add("Objective\\" + triggerTypes[j].Name, new NodeEditorMenuItem
					{
						nodeType = typeof(ICampaignObjective),
						conditionType = triggerTypes[j]
					});
				}
				for (int j = 0; j < triggerTypes.Count; j++)
				{
					result.Add("Trigger\\" + triggerTypes[j].Name, new NodeEditorMenuItem
					{
						nodeType = typeof(ICampaignTrigger),
						conditionType = triggerTypes[j]
					});
				}
				for (int j = 0; j < commandTypes.Count; j++)
				{
					result.Add("Command\\" + commandTypes[j].Name, new NodeEditorMenuItem
					{
						nodeType = typeof(BaseCommand),
						commandType = commandTypes[j]
					});
				}
			}
			return result;
		}

		/// <summary>
		/// Creates the new data item, adds it to the controller's list and builds its node, then
		/// pops the node in at the right-click menu's position.
		/// </summary>
		public void menuOptionSelected(object selectedOption)
		{
			NodeEditorMenuItem menuItem = (NodeEditorMenuItem)selectedOption;
			BaseEditor newEditor = null;
			if (menuItem.nodeType == typeof(BaseCommand))
			{
				DFScriptController.CommandData mcd = new DFScriptController.CommandData();
				mcd.command = menuItem.commandType.Name;
				CommandInfo.fillUnspecifiedFields(mcd, scriptController.getCommandPool());
				scriptController.commands.Add(mcd);
				newEditor = addCommandEditor(mcd);
			}
			else if (menuItem.nodeType == typeof(IMissionTrigger) || menuItem.nodeType == typeof(ICampaignTrigger))
			{
				DFScriptController.TriggerData mt = new DFScriptController.TriggerData();
				// The stored condition type is the class name cut at its last "Condition", so a
				// type named ZoneCondition is stored as "Zone". The name must contain "Condition"
				// for Substring to succeed.
				mt.conditionType = menuItem.conditionType.Name.Substring(0, menuItem.conditionType.Name.LastIndexOf("Condition"));
				// Fills fields the new item leaves unset from the condition pool before the node
				// is built.
				ConditionInfo.fillUnspecifiedFields(mt, scriptController.getConditionsPool());
				scriptController.triggers.Add(mt);
				newEditor = addTriggerEditor(mt);
			}
			else if (menuItem.nodeType == typeof(IMissionObjective) || menuItem.nodeType == typeof(ICampaignObjective))
			{
				DFScriptController.ObjectiveData mo = new DFScriptController.ObjectiveData();
				mo.conditionType = menuItem.conditionType.Name.Substring(0, menuItem.conditionType.Name.LastIndexOf("Condition"));
				ConditionInfo.fillUnspecifiedFields(mo, scriptController.getConditionsPool());
				scriptController.objectives.Add(mo);
				newEditor = addObjectiveEditor(mo);
			}
			else if (menuItem.nodeType == typeof(MissionTimer))
			{
				// The timer branch casts the controller to MissionData, which matches getMenuData
				// offering Timer only for missions.
				MissionData.MissionTimerData mt = new MissionData.MissionTimerData();
				((MissionData)scriptController).missionTimers.Add(mt);
				newEditor = addTimerEditor(mt);
			}
			// The node starts at the menu's world position and at scale zero.
			editors[newEditor].transform.position = nodeEditorWindow.rightClickMenuCurrent.transform.position;
			editors[newEditor].transform.localScale = Vector3.zero;
			// Records the start position in nodePositions at once, so the node keeps its place
			// even if it is never dragged.
			nodeWindowMoveCallback(editors[newEditor]);
			// Scales the node from 0 to full size over 0.3 seconds as a pop-in effect.
			LeanTween.scale(editors[newEditor].gameObject, new Vector3(1f, 1f, 1f), 0.3f);
		}

		/// <summary>
		/// Resets to an empty graph. Only the registry is cleared here; the content pivot is reset
		/// to the top-left and the connectors are re-initialised.
		/// </summary>
		public void setupFromBlank()
		{
			this.removeAllEditors();
			nodeEditorWindow.scrollRect.SetContentPivot(new Vector2(0, 1));
			nodeConnectorHelper.init();
		}

		/// <summary>
		/// Finds the node whose data is exactly this object and scrolls to it with animation and
		/// zoom reset. Nothing happens if no node holds the object.
		/// </summary>
		public void scrollTo(GameData gameData, bool instant = false, bool zoomIn = true)
		{
			foreach(KeyValuePair<BaseEditor, WindowController> item in editors)
			{
				if (item.Key.dataSource == gameData)
				{
					scrollTo((RectTransform)item.Value.transform, false, true);
					return;
				}
			}
		}

		/// <summary>
		/// Aims at the centre of the rect, which is its local position plus half its width and
		/// height. After focusTime, a pulse highlight is fired on the node so it can be spotted
		/// once the scroll settles.
		/// </summary>
		public void scrollTo(RectTransform r, bool instant = false, bool zoomIn = true)
		{
			scrollTo(new Vector2(
				r.localPosition.x + (r.rect.width / 2f),
				r.localPosition.y + (r.rect.height / 2f)
			), instant, true);
			LeanTween.delayedCall(focusTime, () =>
			{
				Service<SupervisorService>.GetInstance().events.FireUIEffect(r.gameObject, GameEventArgsHighlightElement.HighlightType.PULSE, true);
			});
		}

		/// <summary>
		/// Moves the content so that a point given in content coordinates lands in the middle of
		/// the viewport. The y formula starts from minus half the viewport height because the
		/// content pivot is top-left (0,1).
		/// </summary>
		public void scrollTo(Vector2 target, bool instant = false, bool zoomIn = true)
		{
			// Without zoomIn, the current on-screen scale of the content is kept.
			float toScale = nodeEditorWindow.scrollRect.content.lossyScale.x;
			if (zoomIn)
			{
				toScale = 1;
				nodeEditorWindow.scrollRect.setTargetScale(Vector3.one);
			}
			// Worked example: with an 800×600 viewport, target (1000, -500) and scale 1, x = 400 -
			// 1000 = -600 and y = -300 + 500 = 200.
			float x = (nodeEditorWindow.scrollRect.viewport.rect.width / 2f - target.x * toScale);
			float y = ( 0 - (nodeEditorWindow.scrollRect.viewport.rect.height / 2f) - target.y * toScale);
			if (instant == true)
			{
				nodeEditorWindow.scrollRect.content.localPosition = new Vector3(x, y, 0);
				return;
			}
			LeanTween.value(nodeEditorWindow.scrollRect.content.gameObject, nodeEditorWindow.scrollRect.content.localPosition, new Vector3(x, y, 0), focusTime).setOnUpdate((Vector3 value) =>
			{
				nodeEditorWindow.scrollRect.content.localPosition = value;
			}).setEaseInOutSine();
		}

		/// <summary>
		/// Rebuilds the whole graph from a controller across frames. The work order is: clear the
		/// registry and connectors, zoom far out to 0.1, centre on the average saved node position,
		/// then build objectives, triggers, timers (missions only) and commands. A failing item is
		/// reported and skipped, and the loop moves on. The callback runs only after connectors are
		/// initialised and setupComplete is true again.
		/// </summary>
		internal IEnumerator setupFromMissionData(DFScriptController scriptController, State state, Action callback = null)
		{
			float frameProcessingTime = Time.realtimeSinceStartup;
			this.setupProgress = 0;
			this.setupComplete = false;
			// Total number of items, used as the progress denominator. With 0 items no loop body
			// runs, so the division is never reached.
			int steps = scriptController.objectives.Count + scriptController.triggers.Count + scriptController.commands.Count;
			int stepsComplete = 0;
			if (scriptController is MissionData)
			{
				steps += ((MissionData)scriptController).missionTimers.Count;
			}
			removeAllEditors();
			Vector3 average = Vector3.zero;
			// The mean of all saved node positions. For example, (0,0) and (200,-100) give
			// (100,-50). With no saved positions the view centres on the origin.
			for (int j = 0; j < scriptController.editorInfo.nodePositions.Count; j++)
			{
				average += scriptController.editorInfo.nodePositions[j].position;
			}
			if (scriptController.editorInfo.nodePositions.Count > 0)
			{
				average /= scriptController.editorInfo.nodePositions.Count;
			}
			else
			{
				average = Vector3.zero;
			}
			nodeEditorWindow.connectorManager.removeAllConnectors();
			nodeEditorWindow.scrollRect.SetContentPivot(new Vector2(0, 1));
			nodeEditorWindow.scrollRect.content.transform.localScale = new Vector2(0.1f, 0.1f);
			// One frame passes after the pivot and scale changes, and the scroll to the average
			// point then runs on the next frame at the current, zoomed-out scale.
			yield return null;
			this.scrollTo((Vector2)average, true, false);
			// The fields are set before any node is built, because the add methods read
			// this.scriptController and this.state.
			this.scriptController = scriptController;
			this.state = state;
			for (int i = 0; i < scriptController.objectives.Count; i++)
			{
				try
				{
					BaseEditor be = addObjectiveEditor(scriptController.objectives[i]);
					setInitialPosition(scriptController, be);
				}
				catch (Exception e)
				{
					// The item label, including its display name and condition type, goes into the
					// error report so the broken item can be found.
					HandleSetupException(e, "Objective: " + scriptController.objectives[i].displayName + " (" + scriptController.objectives[i].conditionType + ")");
				}
				stepsComplete++;
				// Progress is only published at yield points. For example, with 40 steps and 10
				// done, setupProgress becomes 0.25.
				if (Time.realtimeSinceStartup > frameProcessingTime + maxFrameWait)
				{
					this.setupProgress = (float)stepsComplete / (float)steps;
					yield return null;
					frameProcessingTime = Time.realtimeSinceStartup;
				}
			}
			for (int i = 0; i < scriptController.triggers.Count; i++)
			{
				try
				{
					BaseEditor be = addTriggerEditor(scriptController.triggers[i]);
					setInitialPosition(scriptController, be);
				}
				catch (Exception e)
				{
					HandleSetupException(e, "Trigger: " + scriptController.triggers[i].displayName + " (" + scriptController.triggers[i].conditionType + ") ");
				}
				stepsComplete++;
				if (Time.realtimeSinceStartup > frameProcessingTime + maxFrameWait)
				{
					this.setupProgress = (float)stepsComplete / (float)steps;
					yield return null;
					frameProcessingTime = Time.realtimeSinceStartup;
				}
			}
			// Timers exist only on mission scripts, so they are built and counted only in that
			// case.
			if (scriptController is MissionData)
			{
				for (int i = 0; i < ((MissionData)scriptController).missionTimers.Count; i++)
				{
					try
					{
						BaseEditor be = addTimerEditor(((MissionData)scriptController).missionTimers[i]);
						setInitialPosition(scriptController, be);
					}
					catch (Exception e)
					{
						HandleSetupException(e, "Timer: " + ((MissionData)scriptController).missionTimers[i].displayName);
					}
					stepsComplete++;
					if (Time.realtimeSinceStartup > frameProcessingTime + maxFrameWait)
					{
						this.setupProgress = (float)stepsComplete / (float)steps;
						yield return null;
						frameProcessingTime = Time.realtimeSinceStartup;
					}
				}
			}
			for (int i = 0; i < scriptController.commands.Count; i++)
			{
				try
				{
					BaseEditor be = addCommandEditor(scriptController.commands[i]);
					setInitialPosition(scriptController, be);
				}
				catch (Exception e)
				{
					HandleSetupException(e, "Command: " + scriptController.commands[i].displayName + " " + scriptController.commands[i].command);
				}
				stepsComplete++;
				if (Time.realtimeSinceStartup > frameProcessingTime + maxFrameWait)
				{
					this.setupProgress = (float)stepsComplete / (float)steps;
					yield return null;
					frameProcessingTime = Time.realtimeSinceStartup;
				}
			}
			// Connectors are initialised only after every node has been added.
			nodeConnectorHelper.init();
			this.setupComplete = true;
			if (callback != null)
			{
				callback();
			}
		}

		/// <summary>
		/// Reports the failure through the editor event service and also writes it to the Unity
		/// log. The caller then carries on with the next item.
		/// </summary>
		private void HandleSetupException(Exception e, string itemName)
		{
			Service<EditorEvents>.GetInstance().FireEditorException("Unable to create editor for " + itemName, e);
			Debug.LogException(e);
		}

		/// <summary>
		/// Saves the window's local position under its node's refName. Every matching entry is
		/// updated, and a new entry is added only if none matched. A window that is not in the
		/// registry changes nothing.
		/// </summary>
		public void nodeWindowMoveCallback(WindowController movedWindow)
		{
			bool exists = false;
			// The content pivot is set to top-left first, so that the stored local positions share
			// the same reference as the rest of the helper.
			nodeEditorWindow.scrollRect.SetContentPivot(new Vector2(0, 1));
			Vector3 pos = new Vector3(movedWindow.transform.localPosition.x,
				movedWindow.transform.localPosition.y,
				movedWindow.transform.localPosition.z);
			foreach (var entry in editors)
			{
				if (entry.Value == movedWindow)
				{
					for (int i = 0; i < scriptController.editorInfo.nodePositions.Count; i++)
					{
						if (scriptController.editorInfo.nodePositions[i].nodeRefName == entry.Key.dataSource.refName)
						{
							scriptController.editorInfo.nodePositions[i].position = pos;
							exists = true;
						}
					}
					if (!exists)
					{
						scriptController.editorInfo.nodePositions.Add(new DFScriptController.EditorInfo.NodePosition
						{
							nodeRefName = entry.Key.dataSource.refName,
							position = pos
						});
					}
				}
			}
		}

		/// <summary>
		/// Applies the saved position and open state to a newly built node. A node with no saved
		/// entry keeps the template's position and state.
		/// </summary>
		private void setInitialPosition(DFScriptController scriptController, BaseEditor editor)
		{
			for (int i = 0; i < scriptController.editorInfo.nodePositions.Count; i++)
			{
				if (scriptController.editorInfo.nodePositions[i].nodeRefName == editor.dataSource.refName)
				{
					// The position is restored first: toggling stores the window's position, via the
					// collapse handler, in this same entry.
					editors[editor].transform.localPosition = scriptController.editorInfo.nodePositions[i].position;
					if (editor.isOpen() != scriptController.editorInfo.nodePositions[i].open)
					{
						editor.toggleExpand(true);
					}
				}
			}
		}

		/// <summary>
		/// Per-frame input check. Pressing H jumps to the first node whose objective or trigger is
		/// active at start. If there is no such node, it jumps to the first node enumerated, and an
		/// empty graph does nothing. Shortcuts are suppressed while a legacy or TextMeshPro input
		/// field is focused.
		/// </summary>
		public void Update()
		{
			shortcutsAvailable = true;
			if (eventSystem == null)
			{
				eventSystem = UnityEngine.Object.FindObjectOfType<EventSystem>();
			}
			// Only the selected object is checked. A selected object that is not a text field
			// leaves shortcuts enabled.
			eventSystemObject = eventSystem.currentSelectedGameObject;
			if (eventSystemObject != null)
			{
				eventSystemTextField = eventSystemObject.GetComponent<InputField>();
				if (eventSystemTextField != null)
				{
					if (eventSystemTextField.isFocused)
					{
						shortcutsAvailable = false;
					}
				}
				else
				{
					eventSystemTMPTextField = eventSystemObject.GetComponent<TMP_InputField>();
					if (eventSystemTMPTextField != null && eventSystemTMPTextField.isFocused)
					{
						shortcutsAvailable = false;
					}
				}
			}
			if (shortcutsAvailable && Input.GetKeyUp(KeyCode.H))
			{
				bool success = false;
				foreach (KeyValuePair<BaseEditor, WindowController> item in editors)
				{
					if (item.Key.dataSource is DFScriptController.ObjectiveData && ((DFScriptController.ObjectiveData)item.Key.dataSource).activeAtStart)
					{
						scrollTo((RectTransform)item.Value.transform, false, true);
						success = true;
						break;
					}
					if (item.Key.dataSource is DFScriptController.TriggerData && ((DFScriptController.TriggerData)item.Key.dataSource).activeAtStart)
					{
						scrollTo((RectTransform)item.Value.transform, false, true);
						success = true;
						break;
					}
				}
				// Fallback: the loop breaks after its first item, so it just scrolls to whichever
				// node comes first.
				if (!success)
				{
					foreach (KeyValuePair<BaseEditor, WindowController> item in editors)
					{
						scrollTo((RectTransform)item.Value.transform, false, true);
						success = true;
						break;
					}
				}
			}
		}

		/// <summary>
		/// The four add methods follow one pattern: create the window from its template, restore
		/// it, hook the move callback, set the title and icon, fill default fields, then init the
		/// editor. If any step throws, the half-built window is destroyed and the exception is
		/// passed on, so only fully built nodes reach the registry.
		/// </summary>
		private BaseEditor addObjectiveEditor(DFScriptController.ObjectiveData mo)
		{
			WindowController win = null;
			ObjectiveEditorController editor = null;
			try
			{
				win = nodeEditorWindow.CreateWindow(nodeTemplates.objectiveEditorTemplate);
				win.restore();
				win.setMoveCallback(nodeWindowMoveCallback);
				// Objective and trigger nodes are titled with the stored condition type, which has
				// the "Condition" suffix already removed.
				win.SetTitle(mo.conditionType.ToString());
				win.SetIcon(Service<IconService>.GetInstance().getEditorNodeIcon(mo, scriptController));
				win.SetWindowBackground(Service<IconService>.GetInstance().getEditorNodeIcon(mo, scriptController));
				ConditionInfo.fillUnspecifiedFields(mo, scriptController.getConditionsPool());
				editor = win.GetComponentInChildren<ObjectiveEditorController>();
				editor.init(this, mo, scriptController, this.state);
			}
			catch(Exception e)
			{
				nodeEditorWindow.DestroyWindow(win);
				throw e;
			}
			// The NodeHelper is attached only after registration, so window events only ever reach
			// a node that is in the registry.
			editors.Add(editor, win);
			win.SetWindowHelper(new NodeHelper(win, this));
			return editor;
		}

		private BaseEditor addTriggerEditor(DFScriptController.TriggerData mt)
		{
			WindowController win = null;
			TriggerEditorController editor = null;
			try
			{
				win = nodeEditorWindow.CreateWindow(nodeTemplates.triggerEditorTemplate);
				win.restore();
				win.setMoveCallback(nodeWindowMoveCallback);
				win.SetTitle(mt.conditionType.ToString());
				win.SetIcon(Service<IconService>.GetInstance().getEditorNodeIcon(mt, scriptController));
				win.SetWindowBackground(Service<IconService>.GetInstance().getEditorNodeIcon(mt, scriptController));
				ConditionInfo.fillUnspecifiedFields(mt, scriptController.getConditionsPool());
				editor = win.GetComponentInChildren<TriggerEditorController>();
				editor.init(this, mt, scriptController, this.state);
			}
			catch (Exception e)
			{
				nodeEditorWindow.DestroyWindow(win);
				Debug.LogException(e);
				// Unlike the other add methods, this one logs the exception before rethrowing, in
				// addition to the setup handler's own logging.
				throw e;
			}
			editors.Add(editor, win);
			win.SetWindowHelper(new NodeHelper(win, this));
			return editor;
		}

		private BaseEditor addTimerEditor(MissionData.MissionTimerData mt)
		{
			WindowController win = null;
			TimerEditorController editor = null;
			try
			{
				win = nodeEditorWindow.CreateWindow(nodeTemplates.timerEditorTemplate);
				win.restore();
				win.setMoveCallback(nodeWindowMoveCallback);
				// A timer with an empty display name is titled "Timer".
				if (mt.displayName != "")
				{
					win.SetTitle(mt.displayName);
				}
				else
				{
					win.SetTitle("Timer");
				}
				// Timer icons are looked up without the controller, unlike the other node kinds.
				win.SetIcon(Service<IconService>.GetInstance().getEditorNodeIcon(mt));
				win.SetWindowBackground(Service<IconService>.GetInstance().getEditorNodeIcon(mt));
				editor = win.GetComponentInChildren<TimerEditorController>();
				editor.init(this, mt, scriptController, this.state);
			}
			catch (Exception e)
			{
				nodeEditorWindow.DestroyWindow(win);
				throw e;
			}
			editors.Add(editor, win);
			win.SetWindowHelper(new NodeHelper(win, this));
			return editor;
		}

		private BaseEditor addCommandEditor(DFScriptController.CommandData mcd)
		{
			WindowController win = null;
			CommandEditorController editor = null;
			try
			{
				win = nodeEditorWindow.CreateWindow(nodeTemplates.commandEditorTemplate);
				win.restore();
				win.setMoveCallback(nodeWindowMoveCallback);
				win.SetTitle(mcd.command);
				win.SetIcon(Service<IconService>.GetInstance().getEditorNodeIcon(mcd, scriptController));
				win.SetWindowBackground(Service<IconService>.GetInstance().getEditorNodeIcon(mcd, scriptController));
				CommandInfo.fillUnspecifiedFields(mcd, scriptController.getCommandPool());
				editor = win.GetComponentInChildren<CommandEditorController>();
				// Note the argument order: the command editor's init takes the controller before
				// the data, unlike the other editors.
				editor.init(this, scriptController, mcd, this.state);
			}
			catch (Exception)
			{
				nodeEditorWindow.DestroyWindow(win);
				throw;
			}
			editors.Add(editor, win);
			win.SetWindowHelper(new NodeHelper(win, this));
			return editor;
		}

		public void removeActuator(BaseEditor editor)
		{
			//Nothing needed for this implementation
		}

		public void removeCommand(CommandEditorController editor)
		{
			//Nothing needed for this implementation
		}

		/// <summary>
		/// True when any objective, trigger or timer node lists this command's refName. Command
		/// nodes themselves are not checked.
		/// </summary>
		public bool containsCommand(DFScriptController.CommandData commandData)
		{
			return getEditorForCommand(commandData) != null;
		}

		/// <summary>
		/// Opens the events editor on the node that owns the command. Nothing happens when no node
		/// owns it.
		/// </summary>
		public void openEventEditor(DFScriptController.CommandData commandData)
		{
			BaseEditor editor = getEditorForCommand(commandData);
			if (editor is ObjectiveEditorController oec) oec.editEventsButtonClick(commandData);
			else if (editor is TriggerEditorController tec) tec.editEventsButtonClick(commandData);
			else if (editor is TimerEditorController timer) timer.editEventsButtonClick(commandData);
		}

		/// <summary>
		/// The first node editor whose objective, trigger or timer holds a command of that refName.
		/// </summary>
		private BaseEditor getEditorForCommand(DFScriptController.CommandData commandData)
		{
			foreach (BaseEditor editor in editors.Keys)
			{
				if ((editor as ObjectiveEditorController)?.objectiveData.hasCommand(commandData.refName) == true
					|| (editor as TriggerEditorController)?.triggerData.hasCommand(commandData.refName) == true
					|| (editor as TimerEditorController)?.missionTimerData.hasCommand(commandData.refName) == true)
				{
					return editor;
				}
			}
			return null;
		}

		/// <summary>
		/// Destroys the window's GameObject directly and drops the entry. Data lists, connections
		/// and events are not touched here, unlike the WindowController overload.
		/// </summary>
		public void removeEditor(ObjectiveEditorController oec)
		{
			GameObject.Destroy(editors[oec].gameObject);
			editors.Remove(oec);
		}

		/// <summary>
		/// Fully deletes a node. First every upstream output that targets it is unlinked and every
		/// link on its own outputs is cleared, with each port re-initialised through the connector
		/// helper. Then its data is removed from the matching controller list and change events
		/// fire. The window is destroyed last.
		/// </summary>
		public void removeEditor(WindowController windowController)
		{
			var ed = this.getEditorByWindow(windowController);
			List<OutputPortController> upstreamPorts = getUpstreamOutputs(ed);
			for (int i = 0; i < upstreamPorts.Count; i++)
			{
				// Upstream ports drop only the links to this node's refName; their links to other
				// nodes stay.
				upstreamPorts[i].removeItem(ed.dataSource.refName);
				nodeConnectorHelper.initOutputController(upstreamPorts[i]);
			}
			List<OutputPortController> ownOutputPorts = ed.getOutputControllers().Values.ToList();
			for (int i = 0; i < ownOutputPorts.Count; i++)
			{
				ownOutputPorts[i].removeAll();
				nodeConnectorHelper.initOutputController(ownOutputPorts[i]);
			}
			if (ed.dataSource is DFScriptController.ObjectiveData)
			{
				scriptController.objectives.Remove(((DFScriptController.ObjectiveData)ed.dataSource));
				Service<EditorEvents>.GetInstance().FireEditorObjectiveDataChange(((DFScriptController.ObjectiveData)ed.dataSource));
				Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(scriptController, null, true);
			}
			else if (ed.dataSource is DFScriptController.TriggerData)
			{
				scriptController.triggers.Remove(((DFScriptController.TriggerData)ed.dataSource));
				Service<EditorEvents>.GetInstance().FireEditorTriggerDataChange(((DFScriptController.TriggerData)ed.dataSource));
				Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(scriptController, null, true);
			}
			else if (ed.dataSource is MissionData.MissionTimerData)
			{
				((MissionData)scriptController).missionTimers.Remove(((MissionData.MissionTimerData)ed.dataSource));
				Service<EditorEvents>.GetInstance().FireMissionTimerDataChange(((MissionData.MissionTimerData)ed.dataSource));
				Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(scriptController, null, true);
			}
			else if (ed.dataSource is DFScriptController.CommandData)
			{
				// Commands fire only the controller-level change event and have no per-item event.
				scriptController.commands.Remove(((DFScriptController.CommandData)ed.dataSource));
				Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(scriptController, null, true);
			}
			editors.Remove(ed);
			nodeEditorWindow.DestroyWindow(windowController);
		}

		/// <summary>
		/// Duplicates a node's data into a new item of the same kind and builds a node for it. Only
		/// the parameter data, display name and type (or seconds, for timers) are copied; every
		/// other field keeps the new object's defaults, and connections are not copied. The copy
		/// appears offset by 20 units on each axis from the original, 20 right and 20 down.
		/// </summary>
		public void cloneEditor(WindowController windowController)
		{
			var ed = this.getEditorByWindow(windowController);
			BaseEditor newEditor = null;
			if (ed.dataSource is DFScriptController.ObjectiveData)
			{
				DFScriptController.ObjectiveData mo = new DFScriptController.ObjectiveData();
				mo.parameterData = ((DFScriptController.ObjectiveData)ed.dataSource).parameterData.clone();
				mo.displayName = ed.dataSource.displayName;
				mo.conditionType = ((DFScriptController.ObjectiveData)ed.dataSource).conditionType;
				ConditionInfo.fillUnspecifiedFields(mo, scriptController.getConditionsPool());
				scriptController.objectives.Add(mo);
				newEditor = addObjectiveEditor(mo);
			}
			else if (ed.dataSource is DFScriptController.TriggerData)
			{
				DFScriptController.TriggerData mt = new DFScriptController.TriggerData();
				mt.parameterData = ((DFScriptController.TriggerData)ed.dataSource).parameterData.clone();
				mt.displayName = ed.dataSource.displayName;
				mt.conditionType = ((DFScriptController.TriggerData)ed.dataSource).conditionType;
				ConditionInfo.fillUnspecifiedFields(mt, scriptController.getConditionsPool());
				scriptController.triggers.Add(mt);
				newEditor = addTriggerEditor(mt);
			}
			else if (ed.dataSource is MissionData.MissionTimerData)
			{
				MissionData.MissionTimerData mtd = new MissionData.MissionTimerData();
				mtd.seconds = ((MissionData.MissionTimerData)ed.dataSource).seconds;
				mtd.displayName = ed.dataSource.displayName;
				((MissionData)scriptController).missionTimers.Add(mtd);
				newEditor = addTimerEditor(mtd);
			}
			else if (ed.dataSource is DFScriptController.CommandData)
			{
				DFScriptController.CommandData mcd = new DFScriptController.CommandData();
				mcd.parameterData = ((DFScriptController.CommandData)ed.dataSource).parameterData.clone();
				mcd.displayName = ed.dataSource.displayName;
				mcd.command = ((DFScriptController.CommandData)ed.dataSource).command;
				CommandInfo.fillUnspecifiedFields(mcd, scriptController.getCommandPool());
				scriptController.commands.Add(mcd);
				newEditor = addCommandEditor(mcd);
			}
			editors[newEditor].SetPosition(new Vector2(20, -20) + windowController.GetPosition());
		}

		/// <summary>
		/// Empties only the registry; windows and data are left as they are.
		/// </summary>
		public void removeAllEditors()
		{
			editors.Clear();
		}

		/// <summary>
		/// Returns the first node with that refName, or null. Downstream lookups depend on the null
		/// for targets that have no node.
		/// </summary>
		public BaseEditor findEditorByRefName(string refName)
		{
			foreach (KeyValuePair<BaseEditor, WindowController> item in editors)
			{
				if (item.Key.dataSource.refName == refName)
				{
					return item.Key;
				}
			}
			return null;
		}

		/// <summary>
		/// Ignores editors that do not belong to this helper. For its own nodes it records the new
		/// open state and saves the position again. A node with no saved entry gets no open state
		/// recorded.
		/// </summary>
		private void editorCollapseToggleHandler(object sender, EditorEventArgsBaseEditor e)
		{
			if (!editors.ContainsKey(e.editor))
				return;
			for (int i = 0; i < scriptController.editorInfo.nodePositions.Count; i++)
			{
				if (scriptController.editorInfo.nodePositions[i].nodeRefName == e.editor.dataSource.refName)
				{
					scriptController.editorInfo.nodePositions[i].open = e.editor.isOpen();
					this.nodeWindowMoveCallback(editors[e.editor]);
				}
			}
		}

		public void OnBeginNodeDrag(WindowController windowController)
		{ }

		/// <summary>
		/// Sticky children are shifted by the negative of distanceMoved in world space while a node
		/// is dragged. Their new positions are saved only when the drag ends.
		/// </summary>
		public void OnNodeDrag(WindowController windowController, Vector3 distanceMoved, List<BaseEditor> stickyDragChildren)
		{
			for (int i = 0; i < stickyDragChildren.Count; i++)
			{
				editors[stickyDragChildren[i]].transform.position -= distanceMoved;
			}
		}

		/// <summary>
		/// Saves the dragged node's position and then each sticky child's position into
		/// nodePositions.
		/// </summary>
		public void OnEndNodeDrag(WindowController windowController, List<BaseEditor> stickyDragChildren)
		{
			this.nodeWindowMoveCallback(windowController);
			for (int i = 0; i < stickyDragChildren.Count; i++)
			{
				this.nodeWindowMoveCallback(editors[stickyDragChildren[i]]);
			}
		}

		/// <summary>
		/// Reverse lookup by window, done as a linear scan. Returns null for a window that is not
		/// registered.
		/// </summary>
		public BaseEditor getEditorByWindow(WindowController windowController)
		{
			foreach (KeyValuePair<BaseEditor, WindowController> item in editors)
			{
				if (item.Value == windowController)
				{
					return item.Key;
				}
			}
			return null;
		}

		/// <summary>
		/// Collects the nodes that this node's output links point to. With recursive set, it also
		/// collects everything reachable from them. The shared previouslyFoundEditors list stops
		/// revisiting, so cycles end. The start node is not put in that list first, so a cycle
		/// leading back to it adds it to the result.
		/// </summary>
		public List<BaseEditor> getDownstreamNodes(BaseEditor baseEditor, bool recursive = false, List<BaseEditor> previouslyFoundEditors = null)
		{
			List<BaseEditor> connectedEditors = new List<BaseEditor>();
			Dictionary<System.Reflection.MemberInfo, OutputPortController> ports = baseEditor.getOutputControllers();
			if (previouslyFoundEditors == null)
			{
				previouslyFoundEditors = new List<BaseEditor>();
			}
			foreach (KeyValuePair<System.Reflection.MemberInfo, OutputPortController> item in ports)
			{
				List<DFScriptController.Output> outputs = item.Value.getValue();
				for (int i = 0; i < outputs.Count; i++)
				{
					// Returns null if no node has the target refName, e.g. one that failed to build; that link is skipped.
					BaseEditor editor = findEditorByRefName(outputs[i].targetRefName);
					if (editor != null && connectedEditors.Contains(editor) == false && previouslyFoundEditors.Contains(editor) == false)
					{
						connectedEditors.Add(editor);
						previouslyFoundEditors.Add(editor);
						if (recursive)
						{
							// The shared list is passed down so that sibling branches do not
							// collect the same node twice.
							List<BaseEditor> childEditors = getDownstreamNodes(editor, true, previouslyFoundEditors);
							for (int j = 0; j < childEditors.Count; j++)
							{
								if (connectedEditors.Contains(childEditors[j]) == false)
								{
									connectedEditors.Add(childEditors[j]);
								}
							}
						}
					}
				}
			}
			return connectedEditors;
		}

		/// <summary>
		/// For each input port, finds the output port that feeds it through the connector helper.
		/// Each port is listed once, and inputs with no source are skipped.
		/// </summary>
		public List<OutputPortController> getUpstreamOutputs(BaseEditor baseEditor)
		{
			List<OutputPortController> ports = new List<OutputPortController>();
			foreach (KeyValuePair<System.Reflection.MemberInfo, InputPortController> item in baseEditor.getInputControllers())
			{
				OutputPortController port = nodeConnectorHelper.findInputSource(item.Value.nodeRefName, item.Value.portName);
				if (port != null && ports.Contains(port) == false)
				{
					ports.Add(port);
				}
			}
			return ports;
		}

		public void OnBeginDrag(WindowController windowController)
		{ }

		public void OnDrag(WindowController windowController, Vector3 distanceMoved)
		{ }

		public void OnEndDrag(WindowController windowController)
		{ }
	}
}
