using System.Collections.Generic;

using JALNERO.Core.Data;
using JALNERO.Core.Data.Ship;
using JALNERO.Core.Data.DFScript;

using JALNERO.Core.Events.Args;
using JALNERO.Editors.Events;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class ShipSelectorController : DropDownController
    {
        public void init(string labelText)
        {
            init();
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

            // Options follow the dictionary's enumeration order and show displayName, while
            // setValue matches on prefabName.
            foreach (KeyValuePair<string, ShipData> ship in ShipData.list)
            {
                itemOptions.Add(ship.Value.displayName);
                objectsFromOptions.Add(ship.Value);
            }

            dropDownField.AddOptions(itemOptions);
        }

        public void changeHandler(object sender, JALNERO.Core.Events.Args.EditorEventArgsItemGroup e)
        {
            populateOptions();
        }

        public override void setValue(string stringVersion)
        {
            // Checks every option, so the last prefabName match wins. If none match, the current
            // index is kept.
            for (int i = 0; i < objectsFromOptions.Count; i++)
            {
                ShipData ship = (ShipData)objectsFromOptions[i];
                if (ship != null)
                {
                    if (ship.prefabName == stringVersion)
                    {
                        if (dropDownField.value != i)
                        {
                            dropDownField.value = i;
                        }
                    }
                }
            }
        }
    }

}
