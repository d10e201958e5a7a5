using System.Collections.Generic;

using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;

using JALNERO.Core.Events.Args;
using JALNERO.Editors.Events;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class MissionSelectorController : DropDownController
    {
        private CampaignData campaignData;

        private void Awake()
        {
            Service<EditorEvents>.GetInstance().MissionItemGroupDataChange += changeHandler;
        }

        private void OnDestroy()
        {
            Service<EditorEvents>.GetInstance().MissionItemGroupDataChange -= changeHandler;
        }

        public void init(string labelText, CampaignData campaignData)
        {
            init();
            this.campaignData = campaignData;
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

            // When the campaign has no package, AddOptions is skipped. The dropdown then stays
            // empty while objectsFromOptions still holds its null placeholder.
            CampaignPackage package = campaignData.getCampaignPackage();

            if (package != null)
            {
                // Missions appear in the order in which the dictionary's Values enumerate them.
                foreach (MissionData mission in package.missionData.Values)
                {
                    itemOptions.Add(mission.displayName);
                    objectsFromOptions.Add(mission);
                }
                dropDownField.AddOptions(itemOptions);
            }
        }

        public void changeHandler(object sender, JALNERO.Core.Events.Args.EditorEventArgsItemGroup e)
        {
            populateOptions();
        }

        public override void setValue(string stringVersion)
        {
            // Matches by refName. If no mission matches, the dropdown keeps its current index;
            // when several match, the last one is selected.
            for (int i = 0; i < objectsFromOptions.Count; i++)
            {
                MissionData mission = (MissionData)objectsFromOptions[i];
                if (mission != null)
                {
                    if (mission.refName == stringVersion)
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
