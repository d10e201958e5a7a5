/*
 * Binds one script trigger to an editable form. `init` stores the owning list, the trigger data,
 * the script controller and the state. It forces and hides `activeAtStart` for condition types
 * that are always active at start, builds form fields for the trigger data type and for its
 * condition class, then fires change events. `formUpdateHandler` reads both forms back, writes the
 * values into `triggerData`, refreshes the description and fires the same events. Event editing is
 * handed to `eventGroupListController`, and removal is handed to the owning list.
 */
using JALNERO.UI;
using UnityEngine;
using JALNERO.Core.Data.DFScript;
using JALNERO.Editors.UI.UITools;
using Newtonsoft.Json;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using JALNERO.Editors.Events;

namespace JALNERO.Editors.UI.CommonFormElements.DFScript
{
    public class TriggerEditorController : BaseEditor
    {
        public Text triggerTypeName;
        public EventGroupListController eventGroupListController;
        IActuatorListController triggersList;

        public DFScriptController.TriggerData triggerData;
        public SlidingPanelController slidingPanelController;

        public void init(IActuatorListController triggersList, DFScriptController.TriggerData triggerData, DFScriptController scriptController, Core.GameState.State state)
        {
            this.triggersList = triggersList;
            this.triggerData = triggerData;
            this.scriptController = scriptController;
            this.state = state;
            this.triggerTypeName.text = triggerData.conditionType.ToString();

            List<string> fieldsToHide = new List<string>();
            // For condition types that are always active at start, the flag is set to true and its
            // field is hidden, so the form can't switch it off.
            if (scriptController.isConditionAlwaysActiveAtStart(triggerData.conditionType))
            {
                triggerData.activeAtStart = true;
                fieldsToHide.Add(nameof(triggerData.activeAtStart));
            }
            // The condition's own hidden fields are added to the same list, so both form passes in
            // `createFields` skip them.
            fieldsToHide.AddRange(scriptController.getConditionFieldsToHide(triggerData.conditionType));

            createFields(fieldsToHide);

            //notify triggerEditors about changed triggers data
            Service<EditorEvents>.GetInstance().FireEditorTriggerDataChange(triggerData);
            Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(scriptController, null, false);
        }

        public void createFields(List<string> fieldsToHide = null)
        {
            Type tdType = triggerData.GetType();
            createFormForType(tdType, triggerData, fieldsToHide);

            // The condition class is found at runtime from the `conditionType` string. Its fields
            // are built onto the same `triggerData` object, after the trigger's own fields.
            Type condType = Type.GetType(scriptController.getFullyQualifiedConditionName(triggerData.conditionType.ToString()));
            createFormForType(condType, triggerData, fieldsToHide);

            updateDescription(condType, triggerData);
        }

        public override void formUpdateHandler()
        {
            base.formUpdateHandler();

            Type tdType = triggerData.GetType();
            // Values from the trigger form are applied first. The condition values follow, and
            // they overwrite `parameterData` and possibly `itemGroups`.
            Dictionary<string, dynamic> tdFormValues = getValuesForType(tdType);
            applyToGameData(tdFormValues, triggerData);

            Type condType = Type.GetType(scriptController.getFullyQualifiedConditionName(triggerData.conditionType.ToString()));
            Dictionary<string, dynamic> condFormValues = getValuesForType(condType);
            applyToCondition(condType, condFormValues);

            //notify triggerEditors about changed triggers data
            Service<EditorEvents>.GetInstance().FireEditorTriggerDataChange(triggerData);

            updateDescription(condType, triggerData);

            // `init` passes false as the last argument, while form edits pass true.
            Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(scriptController, null, true);

        }

        public void editEventsButtonClick()
        {
            editEventsButtonClick(null);
        }
        
        public void editEventsButtonClick(DFScriptController.CommandData preopen = null)
        {
            // This is a reference check. When the list is already bound to this trigger, it is
            // only reopened, which keeps its current edits. Otherwise `init` rebinds it to this
            // trigger. `preopen` names a command to open directly.
            if (eventGroupListController.conditionData != triggerData)
            {
                //正常开局预编辑模式
                eventGroupListController.init(triggerData, scriptController, state, preopen);

            }
            else
            {
                //只打开已经修改过的脚本
                eventGroupListController.onlyOpen(preopen);
            }
            // The sliding panel is optional; without it, only the event list is prepared.
            if (slidingPanelController != null)
                slidingPanelController.slideToSubPanel();

        }

        public void removeSelf()
        {
            // The list destroys this editor and removes `triggerData` from the script. The event
            // below is still fired with that removed data.
            triggersList.removeActuator(this);  

            //notify triggerEditors about changed triggers data
            Service<EditorEvents>.GetInstance().FireEditorTriggerDataChange(triggerData);
        }

        void applyToCondition(Type conditionType, Dictionary<string, dynamic> data)
        {
            // `parameterData` is rebuilt from the form on every update rather than merged.
            triggerData.parameterData = createParameters(conditionType, data);

            // `itemGroups` is only replaced when the condition form has that field; otherwise the
            // previous value stays.
            if (data.ContainsKey(nameof(DFScriptController.ConditionData.itemGroups)))
                triggerData.itemGroups = getItemGroupNames(data[nameof(DFScriptController.ConditionData.itemGroups)]);
        }
    }

}
