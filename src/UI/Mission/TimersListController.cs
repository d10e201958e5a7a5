/*
 * Keeps one TimerEditorController for each timer in the mission's timer list, cloned from a hidden
 * template and placed above the add button. init clears any existing editors and rebuilds them
 * from the mission. Adding or removing a timer changes the mission's timer list and the editor
 * list together. It also tells the mission editor which timer owns a script command and opens that
 * timer's event editor.
 */
using System.Collections.Generic;
using UnityEngine;

using TMPro;

using JALNERO.Core.Data.DFScript;
using JALNERO.Core.Data;
using JALNERO.Core.GameState;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.CommonFormElements;
using JALNERO.Editors.UI.CommonFormElements.DFScript;
using JALNERO.UI;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission
{
    public class TimersListController : MonoBehaviour, IActuatorListController
    {
        public TimerEditorController timerEditorTemplate;
        public GameObject addTimerButtonContainer;

        public List<TimerEditorController> timerEditors;
        
        public MissionData missionData;
        public State state;

        void Start()
        {
            timerEditorTemplate.gameObject.SetActive(false);

            ScrollRect[] scrollRects = gameObject.GetComponentsInChildren<ScrollRect>();
            
            for (int i = 0; i < scrollRects.Length; i++)
            {
                scrollRects[i].viewport.gameObject.SetActive(false);
                scrollRects[i].viewport.gameObject.SetActive(true);
            }
        }
        
        public void init(MissionData missionData, State state)
        {
            // The list can be null before the first init, so it is created on demand.
            if (timerEditors == null)
            {
                timerEditors = new List<TimerEditorController>();
            }

            this.missionData = missionData;
            this.state = state;

            // Rebuilding from scratch on each init keeps editors from a previous mission from
            // staying on screen.
            removeAllEditors();

            for (int i = 0; i < missionData.missionTimers.Count; i++)
            {
                addTimerEditor(missionData.missionTimers[i]);
            }
        }

        public void addTimerButtonClick()
        {
            MissionData.MissionTimerData missionTimerData = new MissionData.MissionTimerData();
            missionData.missionTimers.Add(missionTimerData);
            addTimerEditor(missionTimerData);
        }

        private void addTimerEditor(MissionData.MissionTimerData mt)
        {
            TimerEditorController timerEditorController = UIController.createFromTemplate(timerEditorTemplate.gameObject).GetComponent<TimerEditorController>();
            timerEditorController.init(this, mt, missionData, state);
            timerEditors.Add(timerEditorController);
            
            // Keeps the add button below the newest editor.
            addTimerButtonContainer.transform.SetAsLastSibling();
        }

        /// <summary>
        /// The editor must be a TimerEditorController; the cast throws for any other BaseEditor.
        /// </summary>
        public void removeActuator(BaseEditor tec)
        {
            removeEditor((TimerEditorController)tec);
            missionData.missionTimers.Remove(((TimerEditorController)tec).missionTimerData);
        }
        
        public void removeEditor(TimerEditorController tec)
        {
            timerEditors.Remove(tec);
            Destroy(tec.gameObject);
        }

        public void removeAllEditors()
        {
            // Iterates a copy because removeEditor removes from timerEditors; walking the live
            // list by index would skip editors.
            List<TimerEditorController> editors = new List<TimerEditorController>(timerEditors);

            for (int i = 0; i < editors.Count; i++)
            {
                removeEditor(editors[i]);
            }
        }

        /// <summary>
        /// Returns the first editor whose timer holds a command with the given reference name, or
        /// null if none does.
        /// </summary>
        private TimerEditorController getEditorForCommand(DFScriptController.CommandData commandData)
        {
            for (int i = 0; i < timerEditors.Count; i++)
            {
                if (timerEditors[i].missionTimerData.hasCommand(commandData.refName))
                {
                    return timerEditors[i];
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
        /// The command is passed as preopen, so the event editor opens directly on it.
        /// </summary>
        public void openEventEditor(DFScriptController.CommandData commandData)
        {
            TimerEditorController te = getEditorForCommand(commandData);
            if (te != null)
            {
                te.editEventsButtonClick(commandData);
            }
        }
    }
}
