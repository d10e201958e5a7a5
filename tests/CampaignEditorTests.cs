/*
 * Runs the campaign editor end to end through EditorRun command lines that call handlers and set
 * fields by name, then checks the manager, its form and the campaign data. The constructor writes
 * a whole package to disk and opens it through the launcher's load box, so every test starts from
 * that saved state with nothing unsaved. Tests that save then read the package back from disk or
 * through the launcher to check the round trip. The persistent data collection keeps xUnit from
 * running these tests in parallel with the others in that collection.
 */
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;
using static JALNERO.Core.GameState.GameOptions;
using JALNERO.Editors.UI.Campaign;
using JALNERO.Editors.UI.Launcher;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace JALNERO.Editor.Tests
{
    /// <summary>
    /// The campaign editor opened from the launcher on a campaign with a map sol (start) - vega - rigel and
    /// sol - altair, deneb alone; an active Player faction and pirates; one mission; a saved objective and trigger.
    /// </summary>
    [Collection("persistent data")]
    public class CampaignEditorTests : System.IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own run and its own
        /// freshly written package; Dispose ends the run.
        /// </summary>
        private readonly EditorRun run = new EditorRun();
        private readonly CampaignPackage package;
        /// <summary>
        /// Looked up through EditorRun.Find on every use rather than kept, so tests that leave and
        /// relaunch the editor read whatever the lookup finds at that moment.
        /// </summary>
        private CampaignEditorManager manager => EditorRun.Find<CampaignEditorManager>();
        private CampaignDataEditorController form => manager.campaignDataEditorController;
        private CampaignData campaign => manager.campaignData;

        public CampaignEditorTests()
        {
            package = new CampaignPackage(Path.Combine(run.campaigns, "Alpha"), true);
            FactionData factions = new FactionData();
            factions.factions.Add(new Faction(0) { name = "Humans", active = true, uniqueType = FactionUniqueType.Player });
            factions.factions.Add(new Faction(1) { name = "Pirates", active = true });
            StarmapData map = new StarmapData { startingSystem = "sol" };
            // Each array is a system's refName followed by its links, and every link is listed
            // from both ends, as vega and sol name each other.
            foreach (string[] sys in new[] { new[] { "sol", "vega", "altair" }, new[] { "vega", "sol", "rigel" }, new[] { "rigel", "vega" }, new[] { "altair", "sol" }, new[] { "deneb" } })
            {
                StarmapData.StarSystemData data = new StarmapData.StarSystemData { refName = sys[0], displayName = sys[0], spaceData = "space_deep" };
                data.links.AddRange(sys.Skip(1));
                map.starSystems.Add(data);
            }
            package.campaignData.objectives.Add(new DFScriptController.ObjectiveData { conditionType = "CampaignStart" });
            package.campaignData.triggers.Add(new DFScriptController.TriggerData { conditionType = "CampaignStart" });
            // Every part is written to the package's paths before the load below; the objective
            // and trigger reach disk only as part of the campaign data file.
            File.WriteAllText(package.factionDataPath, factions.getJSONObject(false).ToString());
            File.WriteAllText(package.starmapPath, map.getJSONObject(false).ToString());
            File.WriteAllText(package.campaignDataPath, package.campaignData.getJSONObject(false).ToString());
            File.WriteAllText(Path.Combine(package.missionPath, "ambush.json"), new MissionData { displayName = "Ambush" }.getJSONObject(false).ToString());
            // Opens the load box, types the folder name Alpha, confirms, then launches the
            // campaign editor on the loaded package.
            run.Do("call FileManager loadHandler", "set LoadBoxController.fileNameField Alpha", "call LoadBoxController confirm", "call launcher launchCampaignEditor");
        }

        public void Dispose() => run.Dispose();

        /// <summary>
        /// Puts the form into a starmap mode by calling the given handler, then left-clicks the hub
        /// named "Hub " plus refName; the quotes keep the space in that name.
        /// </summary>
        private void pick(string mode, string refName) => run.Do("call CampaignDataEditorController " + mode, "call \"Hub " + refName + "\" OnPointerClick Left");

        [Fact]
        public void OpensFilledWithTheMapAndNodesAndClean()
        {
            Assert.Equal("Alpha", form.nameField.text);
            Assert.True(form.startUseMapStartField.isOn);
            Assert.Equal("sol", form.startField.text);
            Assert.Same(manager.starmapModalContainer.transform, manager.starmapUI.transform.parent);
            Assert.All(manager.campaignStarmap.starSystems, s => Assert.NotNull(manager.starmapUI.findHub(s)));
            // Two editors: one for the objective and one for the trigger written in the
            // constructor.
            Assert.Equal(2, manager.nodeEditorHelper.editors.Count);
            Assert.True(manager.nodeEditorHelper.setupComplete);
            Assert.False(manager.getDirtyState());
            Assert.False(manager.fileManagerController.dirtyIcon.activeSelf);
        }

        [Fact]
        public void DetailsEditedAreSavedAndReadBackFromDisk()
        {
            // The funds field gets 500 and then 12a; the check below still finds 500, so the input
            // that is not a number did not replace the last good value.
            run.Do("set CampaignDataEditorController.nameField \"Alpha War\"", "set CampaignDataEditorController.prefabNameField alpha",
                "set CampaignDataEditorController.authorField Me", "set CampaignDataEditorController.playerFundsField 500",
                "set CampaignDataEditorController.playerFundsField 12a", "set CampaignDataEditorController.maxThreatField 40",
                "set CampaignDataEditorController.threatMeterField true", "set CampaignDataEditorController.turretLootDrops true");
            Assert.True(manager.getDirtyState());
            Assert.Equal(500, campaign.playerStartingValue);
            Assert.Equal(StartLocation.MapStart, campaign.startLocation);
            Assert.Equal("sol", campaign.startLocationSystem);

            run.Do("call campaignEditor/FileManagerController saveHandler");
            Assert.False(manager.getDirtyState());
            run.Do("call CampaignEditorManager backToHome");
            EditorLauncherManager launcher = EditorRun.Find<EditorLauncherManager>();
            Assert.True(launcher.launcher.activeSelf);
            Assert.Equal("Alpha War", launcher.campaignName.text);
            CampaignData saved = new CampaignPackage(package.path, false).campaignData;
            // The campaign reread from disk must serialize exactly as the one in memory, not only
            // in the fields checked next.
            Assert.Equal(campaign.getJSONObject(false).ToString(), saved.getJSONObject(false).ToString());
            // lootDropHulls is never set, so it must still be false.
            Assert.Equal(new object[] { "alpha", "Me", 500, 40, true, true, false }, new object[] { saved.campaignId, saved.campaignAuthorName,
                saved.playerStartingValue, saved.maxThreat, saved.threatMeter, saved.lootDropTurrets, saved.lootDropHulls });
        }

        [Fact]
        public void ArriveFromMustLinkToTheStart()
        {
            // Sol links only to vega and altair, so rigel is refused: the field stays empty, yet
            // the modal is closed anyway.
            pick("selectArrivingSystemClick", "rigel");
            Assert.Equal("", form.startArrivingFromField.text);
            Assert.False(manager.starmapModalContainer.gameObject.activeSelf);
            pick("selectArrivingSystemClick", "vega");
            Assert.Equal("vega", campaign.startingFleetArrivedFrom);
            Assert.True(manager.getDirtyState());

            // A new start linked to the arrive-from system keeps it, one not linked clears it.
            pick("selectStartingSystemClick", "rigel");
            // Rigel links to vega, so vega stays as arrive-from; choosing a specific system also
            // moves the start off the map start and clears that toggle.
            Assert.Equal(new object[] { StartLocation.SpecificSystem, "rigel", "vega", false },
                new object[] { campaign.startLocation, campaign.startLocationSystem, campaign.startingFleetArrivedFrom, form.startUseMapStartField.isOn });
            // Deneb has no links, so the arrive-from system is cleared to an empty string.
            pick("selectStartingSystemClick", "deneb");
            Assert.Equal("deneb", campaign.startLocationSystem);
            Assert.Equal("", campaign.startingFleetArrivedFrom);

            // Viewing the map only: a pick changes nothing and the modal stays.
            pick("showStarmapClick", "sol");
            Assert.Equal("deneb", form.startField.text);
            Assert.True(manager.starmapModalContainer.gameObject.activeSelf);
        }

        [Fact]
        public void StartingTechIsSetPerFaction()
        {
            // Opens the tech editor, picks the first ship, which the checks show going to faction
            // 0, switches the selector to Pirates, picks the first turret and submits; #1 names
            // the first of the objects sharing that path.
            run.Do("call CampaignDataEditorController techEditorButtonClickHandler", "call \"shipList/templateItem#1\" OnPointerClick left",
                "set TechEditorController.factionSelector Pirates", "call \"turretList/templateItem#1\" OnPointerClick left", "call TechEditorController submitTech");

            Assert.Equal("corvette_light", campaign.startingTech.Single(f => f.factionId == 0).levelData.Single().techPrefabName);
            Assert.Equal("cannon_light", campaign.startingTech.Single(f => f.factionId == 1).levelData.Single().techPrefabName);
            Assert.True(manager.getDirtyState());
        }

        [Fact]
        public void ObjectiveAddedInTheNodeWindowMarksTheCampaignUnsaved()
        {
            // Right-clicks the node window at 100,-50 to open its context menu and adds a
            // CampaignStart objective, so with the saved one there are two.
            run.Do("call campaignEditor/nodeWindow OnPointerClick right@100,-50", "call \"Context menu\" select Objective/CampaignStartCondition");

            Assert.Equal(2, campaign.objectives.Count);
            Assert.True(manager.getDirtyState());
            Assert.True(manager.fileManagerController.dirtyIcon.activeSelf);
        }

        [Fact]
        public void ItemGroupIsAddedEditedAndRemoved()
        {
            // Adds a group, adds one ship with a count of 2, names the group and submits; the
            // count is not an item, since one more ship later makes two items.
            run.Do("call campaignEditor/ItemGroupsListController addItemGroupButtonClick", "call FleetEditorController addShipButtonClickHandler",
                "call Ship countChangeHandler 2", "set FleetEditorController.displayNameField Raiders", "call FleetEditorController submitFleet");
            ItemGroupData group = campaign.itemGroups.Single();
            Assert.Equal("Raiders", group.displayName);
            Assert.Equal("Raiders", form.itemGroupsListController.itemGroupListItems.Single().displayNameText.text);
            Assert.True(manager.getDirtyState());

            // Saving first clears the unsaved state, so each dirty check after it shows that the
            // step alone marked the campaign unsaved.
            run.Do("call campaignEditor/FileManagerController saveHandler", "call campaignEditor/ItemGroupsListItem editButtonClick",
                "call FleetEditorController addShipButtonClickHandler", "call FleetEditorController submitFleet");
            // group was fetched before the edit, so two items here shows the edit changed that
            // same object.
            Assert.Equal(2, group.items.Count);
            Assert.True(manager.getDirtyState());

            run.Do("call campaignEditor/FileManagerController saveHandler", "call campaignEditor/ItemGroupsListItem removeButtonHandler");
            Assert.Empty(campaign.itemGroups);
            Assert.Empty(form.itemGroupsListController.itemGroupListItems);
            Assert.True(manager.getDirtyState());
        }

        [Fact]
        public void LeavingAsksOnlyWithUnsavedChangesWhichAreDropped()
        {
            // An unsaved description makes backToHome show the confirm modal instead of leaving;
            // cancel keeps the editor open.
            run.Do("set CampaignDataEditorController.descriptionField Changed", "call CampaignEditorManager backToHome");
            Assert.True(manager.backConfirmModal.gameObject.activeSelf);
            run.Do("call BackConfirmModal cancel");
            Assert.True(manager.isActiveAndEnabled);

            // backHome leaves without saving, so the relaunched editor shows the description from
            // disk, which is empty.
            run.Do("call CampaignEditorManager backToHome", "call BackConfirmModal backHome", "call launcher launchCampaignEditor");
            Assert.Equal("", form.descriptionField.text);
            Assert.False(manager.getDirtyState());
            // With nothing unsaved, backToHome leaves at once and shows no modal.
            run.Do("call CampaignEditorManager backToHome");
            Assert.False(manager.backConfirmModal.gameObject.activeSelf);
            Assert.False(manager.isActiveAndEnabled);
        }
    }
}
