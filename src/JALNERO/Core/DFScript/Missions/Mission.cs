using System.Collections.Generic;
using JALNERO.Core.Data;
using JALNERO.Core.DFScript.Missions.Items;
using JALNERO.Core.GameState;
using JALNERO.Core.Starmap;

namespace JALNERO.Core.DFScript.Missions
{
    /// <summary>A mission being played in a star system: its item groups and the scheduler that runs its commands.</summary>
    public class Mission
    {
        public MissionData missionData;
        public StarSystem location;
        public State state;
        /// <summary>The mission's item groups by refName.</summary>
        public Dictionary<string, MissionItemGroup> missionItemGroups = new Dictionary<string, MissionItemGroup>();
        public CommandScheduler commandScheduler;

        public Mission(MissionData missionData, StarSystem location, State state)
        {
            this.missionData = missionData;
            this.location = location;
            this.state = state;
            commandScheduler = new CommandScheduler(this);
            foreach (ItemGroupData itemGroupData in missionData.itemGroups)
            {
                addMissionItemGroup(itemGroupData);
            }
        }

        public void addMissionItemGroup(ItemGroupData itemGroupData)
        {
            missionItemGroups[itemGroupData.refName] = new MissionItemGroup(itemGroupData, state);
        }
    }
}
