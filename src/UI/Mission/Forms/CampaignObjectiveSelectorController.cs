/*
 * Dropdown that lists a campaign's objectives by display name, with a leading none entry. init
 * fills the options from CampaignData. While the component exists, it listens for objective data
 * changes through the EditorEvents service and rebuilds the list, keeping the chosen objective
 * selected.
 */
using System.Collections.Generic;
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;
using JALNERO.Core.Events.Args;
using JALNERO.Editors.Events;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class CampaignObjectiveSelectorController : DropDownController
    {


        private CampaignData campaignData;


        private void Awake()
        {
            // Paired with the removal in OnDestroy so the service does not keep calling a
            // destroyed selector. The handler also needs init to have set campaignData before the
            // first event arrives.
            Service<EditorEvents>.GetInstance().EditorObjectiveDataChange += changeHandler;
        }


        private void OnDestroy()
        {
            Service<EditorEvents>.GetInstance().EditorObjectiveDataChange -= changeHandler;
        }




        public void init(string labelText, CampaignData campaignData)
        {

            init();
            this.campaignData = campaignData;

            this.label.text = labelText;


            populateOptions();

                

        }

        void populateOptions()
        {
            dropDownField.options.Clear();
            objectsFromOptions.Clear();

            List<string> options = new List<string>();

            // Index 0 maps to null, so getSelection returns null for the none entry.
            options.Add("<none selected>");
            objectsFromOptions.Add(null);

            foreach (DFScriptController.ObjectiveData obj in campaignData.objectives)
            {
                options.Add(obj.displayName);
                objectsFromOptions.Add(obj);
            }

            dropDownField.AddOptions(options);

        
        }

        public DFScriptController.ObjectiveData getSelection()
        {
            // The options and objectsFromOptions are filled in step, so the dropdown index picks
            // the matching objective.
            return (DFScriptController.ObjectiveData)objectsFromOptions[dropDownField.value];
        }



        /// <summary>
        /// Repopulating moves the selection to the same objective's new index, or to none when
        /// that objective is gone.
        /// </summary>
        public void changeHandler(object sender, EditorEventArgsObjective e)
        {
            DFScriptController.ObjectiveData currentSelection = getSelection();
            populateOptions();
            dropDownField.value = System.Math.Max(0, objectsFromOptions.IndexOf(currentSelection));
        }



        /// <summary>
        /// Matches by refName rather than display text. The as cast skips the null none entry, and
        /// an unknown refName leaves the selection unchanged.
        /// </summary>
        public override void setValue(string stringVersion)
        {

            for (int i = 0; i < objectsFromOptions.Count; i++)
            {
                DFScriptController.ObjectiveData item = objectsFromOptions[i] as DFScriptController.ObjectiveData;
                if (item != null && item.refName == stringVersion && dropDownField.value != i)
                {
                    dropDownField.value = i;
                }
            }
        }


    }
}
