/*
 * Tests for MissionValidator and FactionCollectionValidator. Each mission test starts from
 * validMission, which breaks no rule, changes one thing, and then checks the error code,
 * description and ErrorItem that come back. The single helper also requires exactly one error, so
 * a test shows that its change broke that rule and nothing else. Commands are built through
 * command(), which fills them from the mission's command pool the way the editor does. The faction
 * tests build FactionData directly and call the collection validator.
 */
using JALNERO.Core.Common.DropAwards;
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;
using JALNERO.Core.DFScript.Common;
using JALNERO.Editors.Mission.Validation;
using JALNERO.Editors.UI.Common.Validation;
using System.Collections.Generic;
using Xunit;

namespace JALNERO.Editor.Tests
{
    public class ValidationTests
    {
        /// <summary>A mission that breaks no rule; each test breaks one.</summary>
        private static MissionData validMission()
        {
            // A star system is set here because an empty star system is reported as a
            // mission-level MissionDataError.
            MissionData mission = new MissionData { starSystem = "sys_a" };
            // The objective has a non-blank name and is active at start. This objective alone
            // satisfies the startup rule, so clearing its flag leaves a Nodes error.
            mission.objectives.Add(new DFScriptController.ObjectiveData { displayName = "Hold the line", conditionType = "KillAll", activeAtStart = true });
            mission.triggers.Add(new DFScriptController.TriggerData { conditionType = "KillAll" });

            // The group has both a name and an item, because an empty group and a blank name are
            // each reported separately. Removing every group instead gives one mission-level
            // ItemGroupError.
            ItemGroupData raiders = new ItemGroupData { displayName = "Raiders" };
            raiders.items.Add(new ItemGroupData.ItemData { shipPresetData = new ShipPresetData { shipPrefabName = "corvette_light" } });
            mission.itemGroups.Add(raiders);

            mission.missionTimers.Add(new MissionData.MissionTimerData { displayName = "Reinforcements", seconds = 30 });

            // This spawn is the only command, so tests reach it as commands[0]. With spawnMethod
            // "atWormhole", an empty sourceWormhole is reported against this command.
            DFScriptController.CommandData spawn = command(mission, "SpawnItemGroup");
            spawn.parameterData.setValue("itemGroup", raiders.refName);
            spawn.parameterData.setValue("spawnMethod", "atWormhole");
            spawn.parameterData.setValue("sourceWormhole", "sys_b");

            // Tests pick rewards by index: 0 is resources, 1 is blueprint and 2 is ship. Each is
            // filled so that it passes: a non-zero value, a prefab name, and a preset with a ship
            // prefab name.
            mission.rewards.Add(new MissionData.MissionRewardData { rewardType = AwardFactory.AwardType.ResourcesAward, value = 100 });
            mission.rewards.Add(new MissionData.MissionRewardData { rewardType = AwardFactory.AwardType.BlueprintAward, rewardPrefabName = "frigate_heavy" });
            mission.rewards.Add(new MissionData.MissionRewardData { rewardType = AwardFactory.AwardType.ShipAward, shipPresetData = new ShipPresetData { shipPrefabName = "carrier" } });
            return mission;
        }

        /// <summary>Adds a command as the editor does: completed from the mission's command pool.</summary>
        private static DFScriptController.CommandData command(MissionData mission, string name)
        {
            DFScriptController.CommandData cd = new DFScriptController.CommandData { command = name };
            // Missing fields are filled from the pool before the command joins the mission. A
            // command added this way with no values set keeps empty required fields, and the
            // validator reports those.
            CommandInfo.fillUnspecifiedFields(cd, mission.getCommandPool());
            mission.commands.Add(cd);
            return cd;
        }

        private static ValidationError single(MissionData mission)
        {
            // Assert.Single fails when validate returns zero errors or more than one, and
            // otherwise returns the one error.
            return Assert.Single(new MissionValidator().validate(mission));
        }

        [Fact]
        public void MissionBreakingNoRuleHasNoErrors()
        {
            Assert.Empty(new MissionValidator().validate(validMission()));
        }

        [Fact]
        public void EmptyStarSystemIsAMissionDataError()
        {
            MissionData mission = validMission();
            mission.starSystem = "";

            ValidationError error = single(mission);

            Assert.Equal(ValidationError.ErrorCodes.MissionDataError, error.ErrorCode);
            // Errors about the mission as a whole carry no ErrorItem, unlike errors about a
            // specific objective, timer, group or command.
            Assert.Null(error.ErrorItem);
        }

        [Fact]
        public void BlankObjectiveNameIsMissingInfoOnTheObjective()
        {
            MissionData mission = validMission();
            mission.objectives[0].displayName = "  ";

            ValidationError error = single(mission);

            Assert.Equal(ValidationError.ErrorCodes.MissingInfo, error.ErrorCode);
            Assert.Same(mission.objectives[0], error.ErrorItem);
        }

        [Fact]
        public void ItemGroupWithoutItemsOrNameGivesAnErrorForEach()
        {
            MissionData mission = validMission();
            mission.itemGroups[0].items.Clear();
            mission.itemGroups[0].displayName = " ";

            List<ValidationError> errors = new MissionValidator().validate(mission);

            // The expected order shows that item contents are checked before the display name.
            // Both errors point at the same group object.
            Assert.Equal(new[] { "Item group does not contain any items.", "Item group does not have a display name." }, errors.ConvertAll(e => e.Description));
            Assert.All(errors, e => Assert.Same(mission.itemGroups[0], e.ErrorItem));
        }

        [Fact]
        public void MissionWithoutItemGroupsIsAnItemGroupError()
        {
            MissionData mission = validMission();
            mission.itemGroups.Clear();

            ValidationError error = single(mission);

            Assert.Equal(ValidationError.ErrorCodes.ItemGroupError, error.ErrorCode);
            Assert.Null(error.ErrorItem);
        }

        [Fact]
        public void BlankTimerNameIsMissingInfoOnTheTimer()
        {
            MissionData mission = validMission();
            mission.missionTimers[0].displayName = "";

            ValidationError error = single(mission);

            Assert.Equal(ValidationError.ErrorCodes.MissingInfo, error.ErrorCode);
            Assert.Same(mission.missionTimers[0], error.ErrorItem);
        }

        [Fact]
        public void SpawnAtWormholeWithoutSourceWormholeIsMissingInfo()
        {
            MissionData mission = validMission();
            mission.commands[0].parameterData.setValue("sourceWormhole", "");

            ValidationError error = single(mission);

            Assert.Equal("Unspecified source wormhole.", error.Description);
            Assert.Same(mission.commands[0], error.ErrorItem);
        }

        [Fact]
        public void EmptyRequiredCommandFieldIsMissingInfo()
        {
            MissionData mission = validMission();
            // No parameters are set after filling, so its required fields stay empty. The
            // description is prefixed with the command name.
            DFScriptController.CommandData atPosition = command(mission, "SpawnItemGroupAtPosition");

            ValidationError error = single(mission);

            Assert.Equal(ValidationError.ErrorCodes.MissingInfo, error.ErrorCode);
            Assert.Equal("SpawnItemGroupAtPosition: Not all fields have been filled in.", error.Description);
            Assert.Same(atPosition, error.ErrorItem);
        }

        [Fact]
        public void UnknownCommandFailsOnlyTheCommandSection()
        {
            MissionData mission = validMission();
            // This command is built without command(), and its name is not in the pool. The
            // validator then reports an Unknown error on the mission itself, with a description
            // beginning with the exception type.
            mission.commands.Add(new DFScriptController.CommandData { command = "NoSuchCommand" });
            // The zero reward still shows up as errors[1]. This shows that a failing command
            // section does not stop the reward checks, and that commands are reported before
            // rewards.
            mission.rewards[0].value = 0;

            List<ValidationError> errors = new MissionValidator().validate(mission);

            Assert.Equal(ValidationError.ErrorCodes.Unknown, errors[0].ErrorCode);
            Assert.StartsWith("ERROR when validating Commands. Exception: JALNERO.Core.DFScript.Exceptions.UnknownCommandException", errors[0].Description);
            Assert.Same(mission, errors[0].ErrorItem);
            Assert.Equal("Mission resource reward is set to zero.", errors[1].Description);
        }

        [Fact]
        public void UnlockRewardWithoutPrefabIsARewardError()
        {
            MissionData mission = validMission();
            // A blueprint reward with an empty prefab name is a RewardError whose text names the
            // blueprint type.
            mission.rewards[1].rewardPrefabName = "";

            ValidationError error = single(mission);

            Assert.Equal(ValidationError.ErrorCodes.RewardError, error.ErrorCode);
            Assert.Equal("Mission blueprint reward is missing blueprint type.", error.Description);
        }

        [Fact]
        public void ZeroResourceRewardIsARewardError()
        {
            MissionData mission = validMission();
            mission.rewards[0].value = 0;

            Assert.Equal("Mission resource reward is set to zero.", single(mission).Description);
        }

        [Fact]
        public void ShipRewardWithoutShipIsARewardError()
        {
            MissionData mission = validMission();
            // The ship reward keeps its preset; only the preset's prefab name is emptied.
            mission.rewards[2].shipPresetData.shipPrefabName = "";

            Assert.Equal("Mission ship reward is missing ship type.", single(mission).Description);
        }

        [Fact]
        public void NothingActiveAtStartIsANodesError()
        {
            MissionData mission = validMission();
            // With the only objective inactive and the trigger inactive by default, nothing starts
            // the mission. The resulting Nodes error has no ErrorItem.
            mission.objectives[0].activeAtStart = false;

            ValidationError error = single(mission);

            Assert.Equal(ValidationError.ErrorCodes.Nodes, error.ErrorCode);
            Assert.Null(error.ErrorItem);
        }

        [Fact]
        public void ActiveTriggerAloneSatisfiesStartup()
        {
            MissionData mission = validMission();
            mission.objectives[0].activeAtStart = false;
            // Turning on the trigger alone clears the error, so an active trigger counts for
            // startup just as an active objective does.
            mission.triggers[0].activeAtStart = true;

            Assert.Empty(new MissionValidator().validate(mission));
        }

        [Fact]
        public void TwoActiveFactionsOfAUniqueTypeAreAnError()
        {
            FactionData factions = new FactionData();
            factions.factions.Add(new Faction(1) { active = true, uniqueType = FactionUniqueType.Player });
            // Two active factions share the Player unique type. The check yields one
            // FactionDataError for the type, not one error per faction.
            factions.factions.Add(new Faction(2) { active = true, uniqueType = FactionUniqueType.Player });

            ValidationError error = Assert.Single(new FactionCollectionValidator().validate(factions));

            Assert.Equal(ValidationError.ErrorCodes.FactionDataError, error.ErrorCode);
            Assert.Equal("There must be one active faction of type 'Player'.", error.Description);
        }

        [Fact]
        public void InactiveFactionsAreNotCounted()
        {
            FactionData factions = new FactionData();
            factions.factions.Add(new Faction(1) { active = true, uniqueType = FactionUniqueType.Player });
            // This second Player faction is inactive, so only one active Player is counted and no
            // error follows.
            factions.factions.Add(new Faction(2) { active = false, uniqueType = FactionUniqueType.Player });
            // This third active faction sets no unique type, and it raises no error either.
            factions.factions.Add(new Faction(3) { active = true });

            Assert.Empty(new FactionCollectionValidator().validate(factions));
        }
    }
}
