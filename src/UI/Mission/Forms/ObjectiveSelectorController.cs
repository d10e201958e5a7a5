using System.Collections.Generic;

using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;

using JALNERO.Core.Events.Args;
using JALNERO.Editors.Events;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class ObjectiveSelectorController : DropDownController
    {
        private DFScriptController scriptController;

        private void Awake()
        {
            Service<EditorEvents>.GetInstance().EditorObjectiveDataChange += changeHandler;
        }

        private void OnDestroy()
        {
            Service<EditorEvents>.GetInstance().EditorObjectiveDataChange -= changeHandler;
        }

        public void init(string labelText, DFScriptController scriptController)
        {
            init();
            this.scriptController = scriptController;
            label.text = labelText;
            populateOptions();
        }

        private void populateOptions()
        {
            dropDownField.options.Clear();
            objectsFromOptions.Clear();

            List<string> itemOptions = new List<string>();
            itemOptions.Add("<none selected>");
            objectsFromOptions.Add(null);

            foreach (DFScriptController.ObjectiveData objective in scriptController.objectives)
            {
                // Objectives without a display name are skipped, so option indexes need not match
                // positions in scriptController.objectives.
                if (objective.displayName != "")
                {
                    itemOptions.Add(objective.displayName);
                    objectsFromOptions.Add(objective);
                }
            }

            dropDownField.AddOptions(itemOptions);
        }

        public DFScriptController.ObjectiveData getSelection()
        {
            // The dropdown value indexes objectsFromOptions directly. Index 0 yields null, and
            // index 2 yields the second objective that has a display name.
            return (DFScriptController.ObjectiveData)objectsFromOptions[dropDownField.value];
        }

        public void changeHandler(object sender, EditorEventArgsObjective e)
        {
            // Taken before populateOptions clears objectsFromOptions, while the current index
            // still refers to the old list.
            DFScriptController.ObjectiveData oldData = getValue<DFScriptController.ObjectiveData>();
            populateOptions();
            if (oldData != null && objectsFromOptions.Contains(oldData))
            {
                setValue(oldData.refName);
            }
            else
            {
                setValue("");
            }
        }

        public override void setValue(string stringVersion)
        {
            bool found = false;

            // All options are scanned, so the last refName match wins. With no match, the
            // placeholder at index 0 is selected.
            for (int i = 0; i < objectsFromOptions.Count; i++)
            {
                DFScriptController.ObjectiveData objective = (DFScriptController.ObjectiveData)objectsFromOptions[i];

                if (objective != null)
                {
                    if (objective.refName == stringVersion)
                    {
                        if (dropDownField.value != i)
                        {
                            dropDownField.value = i;
                        }

                        found = true;
                    }
                }
            }

            if (!found)
            {
                dropDownField.value = 0;
            }
        }
    }
}
