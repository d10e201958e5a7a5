using JALNERO.Core.Common.DropAwards;
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace JALNERO.Editor.Tests
{
    public class MissionDataTests
    {
        [Fact]
        public void SavedMissionIsParsedBackEqual()
        {
            MissionData mission = new MissionData { refName = "missions/first.json", displayName = "First", starSystem = "sys_a", populateMode = MissionData.PopulateMode.Assault, startCameraPosition = new Vector3(1.5f, 0, -2) };
            ItemGroupData raiders = new ItemGroupData { displayName = "Raiders" };
            raiders.items.Add(new ItemGroupData.ItemData { count = 3, shipPresetData = new ShipPresetData { shipPrefabName = "corvette_light" } });
            raiders.items[0].shipPresetData.turrets.Add(new ShipPresetData.ShipPresetTurret { turretPrefabName = "cannon_light", port = 0 });
            mission.itemGroups.Add(raiders);
            DFScriptController.CommandData spawn = new DFScriptController.CommandData { command = "SpawnItemGroupAtPosition", delay = 2.5f };
            spawn.parameterData.setValue("position", "1,0,-4");
            mission.commands.Add(spawn);
            DFScriptController.ObjectiveData objective = new DFScriptController.ObjectiveData { displayName = "Clear", conditionType = "KillAll", activeAtStart = true };
            objective.itemGroups.Add(raiders.refName);
            objective.onComplete.Add(new DFScriptController.Output { targetRefName = spawn.refName, targetInputName = "execute" });
            mission.objectives.Add(objective);
            mission.missionTimers.Add(new MissionData.MissionTimerData { displayName = "Clock", seconds = 30 });
            mission.rewards.Add(new MissionData.MissionRewardData { rewardType = AwardFactory.AwardType.ModuleAward, rewardPrefabName = "shield_basic" });
            mission.editorInfo.nodePositions.Add(new DFScriptController.EditorInfo.NodePosition { nodeRefName = objective.refName, position = new Vector3(10, 20, 0), open = false });
            mission.testOverrides.startLocationSystem = "sys_a";

            string file = Path.Combine(Path.GetTempPath(), "mission-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(file, mission.getJSONObject(false).ToString(true));
            MissionData read = new MissionData();
            read.parse(GameData.load<MissionData>(new FileInfo(file))[0]);
            File.Delete(file);

            Assert.Equal(mission.getJSONObject(false).ToString(), read.getJSONObject(false).ToString());
            Assert.Equal(MissionData.PopulateMode.Assault, read.populateMode);
            Assert.Equal(spawn.refName, read.objectives[0].onComplete[0].targetRefName);
            Assert.Equal("1,0,-4", read.commands[0].parameterData.getValue("position"));
            Assert.Equal(new Vector3(10, 20, 0), read.editorInfo.nodePositions[0].position);
        }
    }
}
