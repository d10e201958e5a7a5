using System.Collections.Generic;

using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;

using JALNERO.Core.Events.Args;
using JALNERO.Editors.Events;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class ItemGroupSingleSelectorController : DropDownController
    {
        private DFScriptController dfScriptController;

        private void Awake()
        {
            Service<EditorEvents>.GetInstance().MissionItemGroupDataChange += changeHandler;
        }

        private void OnDestroy()
        {
            Service<EditorEvents>.GetInstance().MissionItemGroupDataChange -= changeHandler;
        }

        public void init(string labelText, DFScriptController dfScriptController)
        {
            init();
            this.dfScriptController = dfScriptController;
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

            foreach (ItemGroupData item in dfScriptController.itemGroups)
            {
                itemOptions.Add(item.displayName);
                objectsFromOptions.Add(item);
            }

            dropDownField.AddOptions(itemOptions);
        }

        public void changeHandler(object sender, JALNERO.Core.Events.Args.EditorEventArgsItemGroup e)
        {
            // Read before populateOptions clears objectsFromOptions; afterwards the old index may
            // point to another group or past the end of the list.
            ItemGroupData oldData = getValue<ItemGroupData>();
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

        /// <summary>
        /// Only rebuilds the options and does not restore the selection. Before init has set the
        /// script controller, it does nothing.
        /// </summary>
        public void updateItemGroupsListHandler(object sender, EditorEventArgsItemGroup e)
        {
            if (dfScriptController != null)
            {
                populateOptions();
            }
        }

        public override void setValue(string stringVersion)
        {
            bool found = false;

            // Every option is checked, so when two groups share a refName, the later one ends up
            // selected. When no group matches, the placeholder at index 0 is selected.
            for (int i = 0; i < objectsFromOptions.Count; i++)
            {
                ItemGroupData itemGroup = (ItemGroupData)objectsFromOptions[i];

                if (itemGroup != null)
                {
                    if (itemGroup.refName == stringVersion)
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
