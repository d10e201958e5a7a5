using System.Collections.Generic;

using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;

using JALNERO.Core.Events.Args;
using JALNERO.Editors.Events;

namespace JALNERO.Editors.UI.Mission.Forms
{
    using Faction = JALNERO.Core.Data.Faction;

    public class FactionSelectorController : DropDownController
    {
        public void init(string labelText, FactionData factionData)
        {
            init();
            label.text = labelText;

            dropDownField.options.Clear();
            objectsFromOptions.Clear();

            List<string> itemOptions = new List<string>();
            itemOptions.Add("<none selected>");
            objectsFromOptions.Add(null);

            // With no faction data, only the placeholder is offered.
            if (factionData != null)
            {
                foreach (Faction faction in factionData.factions)
                {
                    itemOptions.Add(faction.name);
                    objectsFromOptions.Add(faction);
                }
            }

            dropDownField.AddOptions(itemOptions);
        }

        public override void setValue(string stringVersion)
        {
            // Matches by factionId written as text; for example, id 5 matches "5". If nothing
            // matches, the current selection stays as it is, and with several matches the last one
            // wins.
            for (int i = 0; i < objectsFromOptions.Count; i++)
            {
                Faction faction = (Faction)objectsFromOptions[i];

                if (faction != null)
                {
                    if (faction.factionId.ToString() == stringVersion)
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
