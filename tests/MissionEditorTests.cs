/*
 * Exercises the mission editor on a campaign built in the constructor. A factions file with a
 * player faction and a second one, and a starmap of two linked systems, are written to disk before
 * the launcher opens the campaign and starts a new mission. Tests then drive the editor with
 * scripted set and call commands, save or load through the load box with files(), and read back
 * the mission data, the dirty icon and the validation messages. marksUnsaved saves first, so the
 * state it returns reflects only the commands given to it.
 */
using JALNERO.Core.Data;
using JALNERO.Editors.Settings;
using JALNERO.Editors.UI.Common.Validation;
using JALNERO.Editors.UI.CommonFormElements.DFScript;
using JALNERO.Editors.UI.Mission;
using JALNERO.Editors.UI.Mission.RewardsList;
using System.IO;
using System.Linq;
using Xunit;

namespace JALNERO.Editor.Tests
{
    /// <summary>The mission editor opened from the launcher on a campaign of two systems, Sol and Vega, and two factions.</summary>
    [Collection("persistent data")]
    public class MissionEditorTests : System.IDisposable
    {
        private readonly EditorRun run = new EditorRun();
        /// <summary>
        /// Built in the constructor. Saved missions are read back from its missionPath.
        /// </summary>
        private readonly CampaignPackage package;
        private static MissionEditorManager manager => EditorRun.Find<MissionEditorManager>();
        /// <summary>
        /// The missionEditor/ prefix directs the command to the mission editor's file manager.
        /// </summary>
        private const string save = "call missionEditor/FileManagerController saveHandler";
        private static MissionData mission => manager.missionData;
        private static MissionDataEditorController form => manager.missionDataEditorController;
        /// <summary>
        /// The dirty icon's visibility is taken as the unsaved state.
        /// </summary>
        private static bool dirty => manager.fileManagerController.dirtyIcon.activeSelf;
        /// <summary>
        /// Message texts of the current validation list, read fresh on each access.
        /// </summary>
        private static string[] messages => form.validationMessageList.validationMessages.Select(m => m.messageText.text).ToArray();
        private string file(string name) => Path.Combine(package.missionPath, name);

        public MissionEditorTests()
        {
            package = new CampaignPackage(Path.Combine(run.campaigns, "Camp"), true);
            FactionData factions = new FactionData();
            factions.factions.Add(new Faction(0) { name = "Humans", active = true, uniqueType = FactionUniqueType.Player });
            factions.factions.Add(new Faction(1) { name = "Pirates", active = true });
            StarmapData map = new StarmapData { startingSystem = "sol" };
            // The two systems link to each other, and sol is the starting system.
            map.starSystems.Add(new StarmapData.StarSystemData { refName = "sol", displayName = "Sol", spaceData = "space_deep", links = { "vega" } });
            map.starSystems.Add(new StarmapData.StarSystemData { refName = "vega", displayName = "Vega", spaceData = "space_deep", links = { "sol" } });
            File.WriteAllText(package.factionDataPath, factions.getJSONObject(false).ToString());
            File.WriteAllText(package.starmapPath, map.getJSONObject(false).ToString());
            // Opens Camp from the launcher, starts the mission editor and begins a new mission, so
            // each test starts unsaved.
            run.Do("call FileManager loadHandler", "set LoadBoxController.fileNameField Camp", "call LoadBoxController confirm", "call launcher launchMissionEditor",
                "call missionEditor/FileManagerController newHandler");
        }

        public void Dispose() => run.Dispose();

        /// <summary>
        /// action is a file-manager handler such as saveAsHandler or loadHandler. The name goes
        /// into the load box before confirming.
        /// </summary>
        private void files(string action, string name) => run.Do("call missionEditor/FileManagerController " + action, "set LoadBoxController.fileNameField " + name, "call LoadBoxController confirm");

        /// <summary>Whether these commands, run on a saved mission, leave it unsaved.</summary>
        private bool marksUnsaved(params string[] commands)
        {
            // Saving first clears the dirty icon, so a true result comes from these commands
            // alone.
            run.Do(save);
            run.Do(commands);
            return dirty;
        }

        /// <summary>
        /// A right click on the node window at the given position opens the context menu, whose
        /// entry path names the node to add.
        /// </summary>
        private void addNode(string entry, string at = "100,-50") => run.Do("call missionEditor/nodeWindow OnPointerClick right@" + at, "call \"Context menu\" select " + entry);

        /// <summary>
        /// The type is a reward drop-down choice such as ResourcesAward.
        /// </summary>
        private void addReward(string type) => run.Do("set RewardsListController.addRewardDropDown " + type, "call RewardsListController addRewardButtonClick");

        [Fact]
        public void NewMissionSavedOpensAgainEqualAndIsRemembered()
        {
            // A new mission starts unsaved.
            Assert.True(dirty);
            // Non-numeric threat reduction and scale text end as 0 and 1 after saving, while the
            // valid turns value 4 is kept.
            run.Do("set MissionDataEditorController.nameField First", "set MissionDataEditorController.threatReductionField many",
                "set MissionDataEditorController.gsScaleField big", "set MissionDataEditorController.gsTurnsField 4");
            files("saveAsHandler", "first");
            Assert.False(dirty);
            // The saved file spans several lines rather than one.
            Assert.Contains("\n", File.ReadAllText(file("first.json")));
            // refName becomes the path relative to the campaign folder, missions/first.json.
            Assert.Equal("missions/first.json", mission.refName);
            Assert.Equal((0, 1f, 4), (mission.threatReduction, mission.generateShipsScale, mission.generateShipsTurns));

            addNode("Trigger/KillAllCondition");
            // Saved with a trigger node, then a new mission is started and the file reloaded.
            // Loading must leave no unsaved mark.
            run.Do(save, "call missionEditor/FileManagerController newHandler");
            files("loadHandler", "first.json");
            Assert.False(dirty);
            files("saveAsHandler", "second");
            // Saving the loaded mission under another name gives the same text apart from its own
            // file name, so a load and save round trip drops nothing.
            Assert.Equal(File.ReadAllText(file("first.json")), File.ReadAllText(file("second.json")).Replace("second.json", "first.json"));
            // The last saved mission path is kept in the editor settings.
            Assert.Equal(file("second.json"), new EditorSettingsService().editorSettings.lastMissionPath);
        }

        [Fact]
        public void RecentCampaignIsReopenedWithItsMission()
        {
            run.Do("set MissionDataEditorController.nameField Recent");
            files("saveAsHandler", "recent");

            run.Restart();
            // true reopens the last mission along with the campaign.
            run.Do("call launcher loadRecentCampaign true");

            Assert.Equal("Recent", mission.displayName);
        }

        [Fact]
        public void PropertiesEditMarksUnsavedRevalidatesAndAsksBeforeLeaving()
        {
            files("saveAsHandler", "props");
            // Before a system is chosen, the validation list holds the no-star-system message.
            Assert.Contains(messages, m => m.StartsWith("No star system"));
            run.Do("call MissionDataEditorController selectMissionSystemClick", "call \"Hub vega\" OnPointerClick left",
                "set MissionDataEditorController.missionPopulateModeField Assault", "set MissionDataEditorController.excessShipsField true",
                "set gsFactionField/FactionSelectorController.dropDownField \"<none selected>\"", "set MissionDataEditorController.gsTurnsField 6");
            Assert.True(dirty);
            Assert.DoesNotContain(messages, m => m.StartsWith("No star system"));
            Assert.Equal(("vega", MissionData.PopulateMode.Assault, true, 0, 6),
                (mission.starSystem, mission.populateMode, mission.allowExcessShips, mission.generateShipsFleetFactionId, mission.generateShipsTurns));

            // Leaving with unsaved changes shows the confirm modal, and its backHome hides the
            // editor.
            run.Do("call MissionEditorManager backToHome");
            Assert.True(manager.backConfirmModal.gameObject.activeSelf);
            run.Do("call BackConfirmModal backHome");
            Assert.False(manager.gameObject.activeInHierarchy);
        }

        [Fact]
        public void GeneratedFleetIsKeptAndMarksUnsaved()
        {
            files("saveAsHandler", "fleet");
            // A fleet submitted from the generated-ships button is stored as one item of count 3
            // and marks the mission unsaved.
            run.Do("call MissionDataEditorController fleetEditorButtonClickHandler", "call FleetEditorController addShipButtonClickHandler",
                "call Ship countChangeHandler 3", "call FleetEditorController submitFleet");
            Assert.Equal(3, mission.generateShipsFleet.items.Single().count);
            Assert.True(dirty);
        }

        [Fact]
        public void ValidationMessageBringsUpItsWindow()
        {
            // A resources award left unset yields a reward error.
            addReward("ResourcesAward");
            run.Do("call ValidationMessageListController toggle");
            // Clicking that message closes the list and moves the rewards list to the last
            // sibling, which in Unity UI draws it above its siblings.
            form.validationMessageList.validationMessages.First(m => m.code == ValidationError.ErrorCodes.RewardError).OnClick();
            Assert.False(form.validationMessageList.messagesList.activeSelf);
            Assert.Equal(form.transform.childCount - 1, form.rewardsListController.transform.GetSiblingIndex());
        }

        [Fact]
        public void EachRewardTypeIsAddedEditedAndRemoved()
        {
            files("saveAsHandler", "rewards");
            // An objective with text Win is needed so a reward can later be linked to it.
            addNode("Objective/KillAllCondition");
            run.Do("set objectiveNode/TextFieldFormController#1.textField Win");
            // Adds one reward of each type in this order: 0 Resources, 1 Research, 2 Protomatter,
            // 3 Blockbuster, 4 Blueprint, 5 Module, 6 Ship.
            foreach (string type in "Resources Research Protomatter Blockbuster Blueprint Module Ship".Split(' ')) addReward(type + "Award");
            run.Do("set ResourceRewardListItem.resourceAmount 250", "set ResearchRewardListItem.researchAmount 40", "set ProtomatterRewardListItem.protomatterAmount 7",
                "set blueprintRewardTemplate#1/BlueprintRewardListItem.blueprintDropDown Railgun", "set blueprintRewardTemplate#3/BlueprintRewardListItem.blueprintDropDown Afterburner",
                "call ShipRewardListItem fleetEditorButtonClickHandler", "set Ship.shipDropDown \"Heavy Frigate\"", "call FleetEditorController submitFleet");
            // Amount rewards show their value and the rest their prefab name. Blockbuster,
            // Blueprint and Module share the blueprint template as #1 to #3, so #1 got Railgun and
            // #3 Afterburner while #2 stayed empty.
            Assert.Equal(new[] { "250", "40", "7", "railgun_medium", "", "engine_boost", "" }, mission.rewards.Select(r => r.value != 0 ? r.value.ToString() : r.rewardPrefabName));
            Assert.Equal("frigate_heavy", mission.rewards[6].shipPresetData.shipPrefabName);

            // Each of these edits must mark the saved mission unsaved. Linking the research reward
            // stores the objective's refName.
            Assert.True(marksUnsaved("set researchRewardTemplate/ObjectiveSelectorController.dropDownField Win", "call ResearchRewardListItem objectiveLinkSetHandler"));
            Assert.Equal(mission.objectives[0].refName, mission.rewards[1].objectiveLink);
            Assert.True(marksUnsaved("set ResearchRewardListItem.showRewardBefore true", "call ResearchRewardListItem showRewardBeforeChangeHandler"));
            // Removing #2, the empty Blueprint reward, leaves six rewards.
            Assert.True(marksUnsaved("call blueprintRewardTemplate#2/BlueprintRewardListItem removeButtonHandler"));
            Assert.Equal(6, mission.rewards.Count);

            run.Do(save);
            files("loadHandler", "rewards.json");
            // Reloading rebuilds six list items and restores the research reward's show-before
            // toggle.
            Assert.Equal(6, form.rewardsListController.rewardListItems.Count);
            Assert.True(form.rewardsListController.rewardListItems[1].showRewardBefore.isOn);
        }

        [Fact]
        public void ItemGroupIsAddedEditedAndRemoved()
        {
            files("saveAsHandler", "groups");
            // Adding an item group opens the fleet editor with a name field. The submitted group
            // holds one item of count 2.
            run.Do("call ItemGroupsListController addItemGroupButtonClick", "call FleetEditorController addShipButtonClickHandler",
                "call Ship countChangeHandler 2", "set FleetEditorController.displayNameField Raiders", "call FleetEditorController submitFleet");
            Assert.Equal(("Raiders", 2), (mission.itemGroups.Single().displayName, mission.itemGroups[0].items.Single().count));
            Assert.True(dirty);
            // With a group present the no-item-groups warning is gone, and it returns once the
            // group is removed.
            Assert.DoesNotContain(messages, m => m.StartsWith("No item groups"));

            Assert.True(marksUnsaved("call ItemGroupsListItem removeButtonHandler"));
            Assert.Empty(mission.itemGroups);
            Assert.Contains(messages, m => m.StartsWith("No item groups"));
        }

        [Fact]
        public void CommandSelectedOnTheMapOpensItsEventEditor()
        {
            run.Do("call MissionDataEditorController selectMissionSystemClick", "call \"Hub sol\" OnPointerClick left");
            addNode("Trigger/KillAllCondition");
            addNode("Command/SpawnItemGroupAtPosition", "400,-50");
            // Links the trigger to the spawn command by dragging from the trigger's output port
            // onto the command's input port.
            run.Do("call triggerNode/OutputPortController OnBeginDrag left@0,0", "call triggerNode/OutputPortController OnDrag left@10,-10",
                "call commandNode/InputPortController OnDrop left", "call triggerNode/OutputPortController OnEndDrag left");
            // Saving and loading makes the link come from the file.
            files("saveAsHandler", "select");
            files("loadHandler", "select.json");

            // Activating the command node shows the trigger list with its one editor, bound to the
            // loaded trigger itself, and hides the objectives list.
            run.Do("call commandNode/EditorFunctionController onActivate");

            TriggerEditorController listed = form.triggersListController.triggerEditors.Single();
            Assert.True(listed.gameObject.activeInHierarchy);
            Assert.False(form.objectivesListController.gameObject.activeInHierarchy);
            Assert.Same(mission.triggers[0], listed.eventGroupListController.conditionData);
        }

        [Fact]
        public void AssetBundleBannerShowsWhetherTheBundleIsThere()
        {
            AssetBundleMessageController banner = EditorRun.Find<AssetBundleMessageController>();
            // Before the first save the banner says the bundle will not be found. After saving
            // with no bundle file, it says not found.
            Assert.True(banner.willNotFind.activeSelf);
            files("saveAsHandler", "banner");
            Assert.True(banner.notFound.activeSelf);

            // Writes a zip with one entry at the asset path, then leaves and relaunches the editor
            // so the reload checks for the bundle again.
            using (var zip = System.IO.Compression.ZipFile.Open(package.assetPath, System.IO.Compression.ZipArchiveMode.Create)) zip.CreateEntry("intro.mp3");
            run.Do("call MissionEditorManager backToHome", "call launcher launchMissionEditor");
            files("loadHandler", "banner.json");
            Assert.True(banner.found.activeSelf && !banner.notFound.activeSelf);
        }
    }
}
