/*
 * Keeps a list of `TriggerEditorController` views in step with a script controller's `triggers`.
 * `init` destroys any existing editors and clones one editor per trigger from a hidden template.
 * It also fills a dropdown with the condition types for mission or campaign scripts. The add
 * button creates a new `TriggerData` from the selected dropdown entry, appends it to the script,
 * and builds its editor. `removeActuator` drops both the view and the data. Lookups by command
 * `refName` let callers find the trigger that owns a command and open its event editor.
 */
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;
using JALNERO.Core.DFScript.Campaigns.Conditions;
using JALNERO.Core.DFScript.Missions.Conditions;
using JALNERO.Core.GameState;
using JALNERO.Editors.Events;
using JALNERO.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.CommonFormElements.DFScript
{
    public class TriggersListController : MonoBehaviour, IActuatorListController
    {

        public TriggerEditorController triggerEditorTemplate;
        public GameObject addTriggerButtonContainer;
        public Dropdown addTriggerDropDown;

        public List<TriggerEditorController> triggerEditors;
        public DFScriptController scriptController;
        public State state;


        void Start()
        {

            // The template itself is never used as an editor; clones of it are.
            triggerEditorTemplate.gameObject.SetActive(false);
        }       
 

        void initAddDropDown()
        {
            addTriggerDropDown.ClearOptions();
            List<Type> actuatorTypes = null;
            // Mission scripts offer mission condition types, and campaign scripts offer campaign
            // condition types.
            if (scriptController is MissionData)
                actuatorTypes = DFScriptHelper.getActuatorTypesForBase(typeof(BaseMissionCondition), scriptController);

            else if (scriptController is CampaignData)
                actuatorTypes = DFScriptHelper.getActuatorTypesForBase(typeof(BaseCampaignCondition), scriptController);

            List<string> actuatorNames = new List<string>();
            foreach (var type in actuatorTypes)
            {
                // Each name is cut at its last "Condition", e.g. "KillCountCondition" becomes
                // "KillCount". That shortened text becomes a new trigger's `conditionType`.
                actuatorNames.Add(type.Name.Substring(0, type.Name.LastIndexOf("Condition")));
            }

            addTriggerDropDown.AddOptions(actuatorNames);

            ScrollRect[] scrollRects = this.gameObject.GetComponentsInChildren<ScrollRect>();

            for (int s = 0; s < scrollRects.Length; s++)
            {
                scrollRects[s].viewport.gameObject.SetActive(false);
                scrollRects[s].viewport.gameObject.SetActive(true);
            }
        }

        public void init(DFScriptController scriptController, State state)
        {
            // The list may be null when it has not been assigned, so it is created on first use.
            if(triggerEditors == null)
            {
                triggerEditors = new List<TriggerEditorController>();
            }

            this.scriptController = scriptController;
            this.state = state;

            // Only the views are cleared here; `scriptController.triggers` is left intact and then
            // rebuilt into editors.
            removeAllEditors();
            for (int i = 0; i < scriptController.triggers.Count; i++)
            { 
                addTriggerEditor(scriptController.triggers[i]);
            }                
           

            initAddDropDown();
        }




        /// <summary>
        /// 点击Add Trigger按钮后
        /// </summary>
        public void addTriggerButtonClick()
        {
            DFScriptController.TriggerData td = new DFScriptController.TriggerData();
            // The chosen entry's text, the shortened condition name, is stored as the condition
            // type.
            td.conditionType = addTriggerDropDown.options[addTriggerDropDown.value].text;

            // The trigger joins the script's list before its editor is built.
            scriptController.triggers.Add(td);            
            addTriggerEditor(td);
        }

        private void addTriggerEditor(DFScriptController.TriggerData mt)
        {
            TriggerEditorController newEditor = UIController.createFromTemplate(triggerEditorTemplate.gameObject, true, true).GetComponent<TriggerEditorController>();
            // If `init` throws, the clone is destroyed and the error is reported through
            // `EditorEvents`. The editor is then not added to `triggerEditors`.
            try
            {
                newEditor.init(this, mt, scriptController, state);
            }
            catch (Exception e)
            {
                // A trigger whose editor can't be built is reported and skipped, as the node graph
                // does, so the rest of the script still loads.
                Destroy(newEditor.gameObject);
                Service<EditorEvents>.GetInstance().FireEditorException("Unable to create editor for Trigger: " + mt.displayName + " (" + mt.conditionType + ")", e);
                return;
            }

            triggerEditors.Add(newEditor);
            // Moving the add-button container to the end of its siblings keeps it after the newest
            // editor.
            addTriggerButtonContainer.transform.SetAsLastSibling();
        }

        public void removeActuator(BaseEditor tec)
        {
            // The editor must be a `TriggerEditorController`, or the cast throws.
            removeEditor((TriggerEditorController)tec);

            // Unlike `removeEditor`, this also deletes the trigger from the script data.
            scriptController.triggers.Remove(((TriggerEditorController)tec).triggerData);
        }

        public void removeEditor(TriggerEditorController tec)      
        {
            triggerEditors.Remove(tec);
            Destroy(tec.gameObject);
        }

        public void removeAllEditors()
        {

            // A copy is iterated because `removeEditor` removes entries from `triggerEditors`
            // during the loop.
            List<TriggerEditorController> triggerEditorsCopy = new List<TriggerEditorController>(triggerEditors);
            for (int i = 0; i< triggerEditorsCopy.Count; i++)
            {
                removeEditor(triggerEditorsCopy[i]);
            }
         }

        /// <summary>
        /// Returns the first editor whose trigger holds a command with the same `refName`, or null
        /// if no trigger holds one.
        /// </summary>
        private TriggerEditorController getEditorForCommand(DFScriptController.CommandData commandData)
        {
            for (int i = 0; i < triggerEditors.Count; i++)
            {
                if (triggerEditors[i].triggerData.hasCommand(commandData.refName))
                {
                    return triggerEditors[i];
                }
            }

            return null;
        }

        public bool containsCommand(DFScriptController.CommandData commandData)
        {
            TriggerEditorController ec = getEditorForCommand(commandData);
            if(ec != null)
            {
                return true;
            }
            return false;
        }

        public void openEventEditor(DFScriptController.CommandData commandData)
        {
            TriggerEditorController ec = getEditorForCommand(commandData);
            // When no trigger owns the command, nothing is opened.
            if (ec != null)
            {
                //open the commanddata editors
                ec.editEventsButtonClick(commandData);
            }
        }
    }

}
