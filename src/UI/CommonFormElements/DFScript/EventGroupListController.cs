/*
 * Panel that shows every event list of one GameData item (an objective, trigger or timer), with a
 * command list for each. init removes the previous groups, finds the event lists through
 * EditorEventListAttribute, skips any the condition type hides, clones a CommandListController for
 * each remaining list, and sets the labels. onlyOpen expands the editor of one command across all
 * groups, collapses the others, and then scrolls to it. closeButton slides back to the root panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;
using JALNERO.Core.GameState;
using JALNERO.Editors.Unity.Mission;
using JALNERO.UI;
using JALNERO.Editors.UI.UITools;
using System.Reflection;
using JALNERO.Core.Attributes;

namespace JALNERO.Editors.UI.CommonFormElements.DFScript
{
	public class EventGroupListController : MonoBehaviour
	{
		public CommandListController eventGroupTemplate;
		public List<CommandListController> eventGroupList;
		public GameData conditionData;
		private DFScriptController scriptController;
		public State state;
		public Text typeLabel;
		public Text nameLabel;
		public ScrollRect scrollRect;
		public SlidingPanelController slidingPanelController;

		private void Start()
		{
			eventGroupTemplate.gameObject.SetActive(false);
		}

		public void init(GameData conditionData, DFScriptController scriptController, State state,
			DFScriptController.CommandData preOpen = null)
		{
			clearExisting();
			this.conditionData = conditionData;
			this.scriptController = scriptController;
			this.state = state;

			var eventNames = getEventNames(conditionData);
			List<string> fieldsToHide = null;
			// Only condition data has a hidden-field list. Other GameData, such as timer data,
			// shows every event list.
			if (conditionData is DFScriptController.ConditionData)
			{
				fieldsToHide = scriptController.getConditionFieldsToHide(((DFScriptController.ConditionData)conditionData).conditionType);
			}

			for (var x = 0; x < eventNames.Count; x++)
			{
				if (fieldsToHide == null || !fieldsToHide.Contains(eventNames[x]))
				{
					var eventGroupObject = UIController.createFromTemplate(eventGroupTemplate.gameObject);
					var eventGroup = eventGroupObject.GetComponent<CommandListController>();
					eventGroup.init(conditionData, eventNames[x], scriptController, state, preOpen);
					eventGroupList.Add(eventGroup);
				}
			}

			if (typeLabel != null)
			{
				// ObjectiveData is checked before TriggerData. If no branch matches, the label
				// keeps its previous text.
				if (conditionData is DFScriptController.ObjectiveData)
				{
					typeLabel.text = "Objective Condition: " + ((DFScriptController.ConditionData)conditionData).conditionType;
				}
				else if (conditionData is DFScriptController.TriggerData)
				{
					typeLabel.text = "Trigger Condition: " + ((DFScriptController.ConditionData)conditionData).conditionType;
				}
				else if (conditionData is MissionData.MissionTimerData)
				{
					typeLabel.text = "Timer";
				}
			}

			if (nameLabel != null)
			{
				nameLabel.text = conditionData.displayName;
			}
		}

		/// <summary>
		/// Unity's Destroy takes effect at the end of the frame, but the list is cleared at once so
		/// no group is reused.
		/// </summary>
		public void clearExisting()
		{
			for (var x = 0; x < eventGroupList.Count; x++)
			{
				Destroy(eventGroupList[x].gameObject);
			}
			eventGroupList.Clear();
		}

		/// <summary>
		/// Covers every public member, including properties and methods, with the attribute.
		/// Inherited attributes count because true is passed. The names follow GetMembers order,
		/// which reflection does not guarantee.
		/// </summary>
		public List<string> getEventNames(GameData missionActuator)
		{

			var eventNames = new List<string>();
			var memberInfos = missionActuator.GetType().GetMembers();
			for (var x = 0; x < memberInfos.Length; x++)
			{
				var attributes = memberInfos[x].GetCustomAttributes(true);
				for (var y = 0; y < attributes.Length; y++)
				{
					if (attributes[y] is EditorEventListAttribute)
					{
						eventNames.Add(memberInfos[x].Name);
					}
				}
			}
			return eventNames;
		}

		public void closeButton()
		{
			slidingPanelController.slideToRootPanel();
		}

		/// <summary>
		/// toggleExpand(true) is used to open and to close, so each editor's isOpen is checked
		/// first to flip only the ones in the wrong state. When no editor holds the given command,
		/// every open editor is closed and nothing scrolls.
		/// </summary>
		public void onlyOpen(DFScriptController.CommandData commandData)
		{
			GameObject commandEditorObject = null;

			for (var x = 0; x < eventGroupList.Count; x++)
			{
				for (var y = 0; y < eventGroupList[x].commandEditors.Count; y++)
				{
					if (commandData == eventGroupList[x].commandEditors[y].commandData)
					{
						if (!eventGroupList[x].commandEditors[y].isOpen())
						{
							Debug.Log("Toggling open " + eventGroupList[x].commandEditors[y].commandData.command);
							eventGroupList[x].commandEditors[y].toggleExpand(true);
						}
						commandEditorObject = eventGroupList[x].commandEditors[y].gameObject;
					}
					else
					{
						if (eventGroupList[x].commandEditors[y].isOpen())
						{
							Debug.Log("Toggling closed " + eventGroupList[x].commandEditors[y].commandData.command);
							eventGroupList[x].commandEditors[y].toggleExpand(true);
						}
					}
				}
			}

			if (commandEditorObject != null)
			{
				// The scroll runs 0.1 s later, so it reads the target's position after the
				// toggles.
				LeanTween.delayedCall(0.1f, () =>
				{
					scrollTo(commandEditorObject);
				});
			}

		}
		/// <summary>
		/// Moves the content so the target sits at the viewport top, offset by the target's height.
		/// Example: a target at content-local y of -300 with height 50 sets the content's y to 300
		/// - 50 = 250.
		/// </summary>
		public void scrollTo(GameObject target)
		{
			float relativePos = scrollRect.content.InverseTransformPoint(target.transform.position).y;
			Vector3 pos = scrollRect.content.localPosition;
			pos.y = -relativePos - ((RectTransform)target.transform).rect.height;
			scrollRect.content.localPosition = pos;
		}
	}
}
