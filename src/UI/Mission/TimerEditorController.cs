/*
 * Edits one mission timer through a form generated from the timer data's type, and opens the
 * timer's event group list on a sliding sub-panel. The owning timers list creates it through init,
 * which builds the form and fires the timer and script-controller change events. Each form update
 * writes the values back, fires the same events and refreshes the title. removeSelf hands removal
 * back to the list.
 */
using System.Collections.Generic;
using UnityEngine;

using JALNERO.Core.Data.DFScript;
using JALNERO.Core.Data;
using JALNERO.Core.GameState;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.CommonFormElements;
using JALNERO.Editors.UI.CommonFormElements.DFScript;
using JALNERO.Editors.UI.UITools;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission
{
    public class TimerEditorController : BaseEditor
    {
        public Text timerNameTitle;

        public EventGroupListController eventGroupListController;

        public MissionData.MissionTimerData missionTimerData;
        
        private IActuatorListController timersListController;

        public SlidingPanelController slidingPanelController;

        /// <summary>
        /// The script controller passed by the timers list is the mission itself.
        /// </summary>
        public void init(IActuatorListController timersList, MissionData.MissionTimerData missionTimerData, DFScriptController scriptController, State state)
        {
            this.timersListController = timersList;
            this.missionTimerData = missionTimerData;
            this.scriptController = scriptController;
            this.state = state;
            timerNameTitle.text = missionTimerData.displayName;

            createFields();
            
            EditorEvents.GetInstance().FireMissionTimerDataChange(missionTimerData);
            EditorEvents.GetInstance().FireScriptControllerDataChange(scriptController, null, false);
        }
        
        public void createFields()
        {
            System.Type type = missionTimerData.GetType();
            createFormForType(type, missionTimerData);
            updateDescription(type, missionTimerData);
        }

        public override void formUpdateHandler()
        {
            base.formUpdateHandler();
            // The form values are applied before the change event, so listeners see the new values.
            System.Type type = missionTimerData.GetType();

            Dictionary<string, object> values = getValuesForType(type);
            applyToGameData(values, missionTimerData);
            EditorEvents.GetInstance().FireMissionTimerDataChange(missionTimerData);
            EditorEvents.GetInstance().FireScriptControllerDataChange(scriptController, null, true);
            timerNameTitle.text = missionTimerData.displayName;
        }

        public void editEventsButtonClick()
        {
            editEventsButtonClick(null);
        }

        /// <summary>
        /// Reinitialises the event group list only when it shows a different timer. For the same
        /// timer it keeps its state and just opens, at preopen when one is given, before sliding to
        /// the sub-panel.
        /// </summary>
        public void editEventsButtonClick(DFScriptController.CommandData preopen = null)
        {
            if (eventGroupListController.conditionData != missionTimerData)
            {
                eventGroupListController.init(missionTimerData, scriptController, state, preopen);
            }
            else
            {
                eventGroupListController.onlyOpen(preopen);
            }

            slidingPanelController.slideToSubPanel();
        }
        
        /// <summary>
        /// The list removes both the editor and the timer data first, so the change event fires
        /// after the timer has left the mission's timer list.
        /// </summary>
        public void removeSelf()
        {
            timersListController.removeActuator(this);
            EditorEvents.GetInstance().FireMissionTimerDataChange(missionTimerData);
        }
    }
}
