/*
 * Drives the star map editor end to end through EditorRun command strings, then checks both the
 * live StarMap and what is written to disk. The constructor writes faction, star map and campaign
 * files into a fresh campaign folder. It loads that folder through the launcher's load box and
 * opens the editor, so each test starts on an unedited four-system map. Tests select a hub with a
 * left click, link or unlink systems with a right click, and edit through the hub panel's fields,
 * checking the dirty flag, the back-to-home confirmation and saving along the way. The helper
 * properties look the manager and map up on every access, so they follow a relaunch or a new map.
 */
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;
using JALNERO.Core.Starmap;
using JALNERO.Editors.UI;
using JALNERO.Editors.UI.Launcher;
using JALNERO.Editors.UI.Starmap;
using JALNERO.UI.CampaignManager.Starmap.Views;
using JALNERO.UI.Editors.Starmap;
using System.IO;
using UnityEngine;
using Xunit;

namespace JALNERO.Editor.Tests
{
    /// <summary>The star map editor opened from the launcher on a campaign of four systems: sol (start) - vega - rigel, and deneb alone, owned by the inactive Rebels; the campaign script names rigel.</summary>
    [Collection("persistent data")]
    public class StarmapEditorTests : System.IDisposable
    {
        /// <summary>
        /// Set in the field initialiser so its folders exist before the constructor body builds the
        /// package path from run.campaigns; xUnit makes a new class instance, and so a new run, for
        /// every test.
        /// </summary>
        private readonly EditorRun run = new EditorRun();
        /// <summary>
        /// Used for the campaign's file paths; tests that check saved data open a second package on
        /// package.path with false rather than reading this in-memory copy.
        /// </summary>
        private readonly CampaignPackage package;
        /// <summary>
        /// Looked up on every access rather than cached, so after backToHome and a relaunch it
        /// finds the manager that is active then.
        /// </summary>
        private StarmapEditorManager manager => EditorRun.Find<StarmapEditorManager>();
        private HubEditorController panel => EditorRun.Find<HubEditorController>();
        /// <summary>
        /// Read through manager.state each time, so after createNew it is the replacement map.
        /// </summary>
        private StarMap map => manager.state.starMap;
        private StarSystem sys(string refName) => map.findByRefName(refName);
        /// <summary>
        /// Text of the hub view drawn for a system; besides the display name it carries the markers
        /// the tests check, e.g. "Vega Prime (selected) (hidden)" for a selected system set
        /// invisible.
        /// </summary>
        private string label(string refName) => manager.starmapUI.findHub(sys(refName)).nameLabel.text;
        /// <summary>
        /// Serialises a map through its data form so two StarMap objects can be compared by content
        /// rather than by reference.
        /// </summary>
        private string json(StarMap starMap) => starMap.getData().getJSONObject(false).ToString();

        public StarmapEditorTests()
        {
            package = new CampaignPackage(Path.Combine(run.campaigns, "Map"), true);
            // Faction ids run 0 to 2; Rebels are left inactive and own deneb below.
            FactionData factions = new FactionData();
            factions.factions.Add(new Faction(0) { name = "Player", active = true, uniqueType = FactionUniqueType.Player });
            factions.factions.Add(new Faction(1) { name = "Pirates", active = true });
            factions.factions.Add(new Faction(2) { name = "Rebels" });
            StarmapData data = new StarmapData { startingSystem = "sol" };
            string[] names = { "sol", "vega", "rigel", "deneb" };
            for (int i = 0; i < names.Length; i++)
            {
                // Display names capitalise the first letter ("sol" becomes "Sol"), and x runs 10,
                // 30, 50, 70 at y 10, so every system has its own position.
                data.starSystems.Add(new StarmapData.StarSystemData { refName = names[i], displayName = char.ToUpper(names[i][0]) + names[i].Substring(1), coords = new Vector2(10 + 20 * i, 10), spaceData = "space_deep" });
            }
            // deneb, at index 3, is owned by the inactive Rebels, id 2.
            data.starSystems[3].populateItemsOwnerId = 2;
            // Each link is listed from both ends (sol-vega and vega-rigel), and deneb gets none.
            data.starSystems[0].links.Add("vega");
            data.starSystems[1].links.AddRange(new[] { "sol", "rigel" });
            data.starSystems[2].links.Add("vega");
            // This SpawnMission command names rigel, which makes rigel the system the delete check
            // refuses.
            addCommand(package.campaignData, "SpawnMission", "starSystem", "rigel");
            File.WriteAllText(package.factionDataPath, factions.getJSONObject(false).ToString());
            File.WriteAllText(package.starmapPath, data.getJSONObject(false).ToString());
            File.WriteAllText(package.campaignDataPath, package.campaignData.getJSONObject(false).ToString());
            // Opens the load box, names the campaign folder, confirms, then launches the editor;
            // the three files must already be written by this step.
            run.Do("call FileManager loadHandler", "set LoadBoxController.fileNameField Map", "call LoadBoxController confirm", "call launcher launchStarmapEditor");
        }

        /// <summary>
        /// Appends one script command with a single parameter; it reaches disk only through the
        /// campaignData write that follows in the constructor.
        /// </summary>
        private static void addCommand(CampaignData campaign, string command, string key, string value)
        {
            var data = new DFScriptController.CommandData { command = command };
            data.parameterData.setValue(key, value);
            campaign.commands.Add(data);
        }

        /// <summary>
        /// Runs after every test and disposes that test's own run.
        /// </summary>
        public void Dispose() => run.Dispose();

        /// <summary>
        /// Left selects the hub; Right is the secondary action, which links or unlinks the clicked
        /// system with the selected one.
        /// </summary>
        private void click(string refName, string button = "Left") => run.Do("call \"Hub " + refName + "\" OnPointerClick " + button);

        [Fact]
        public void OpenedCleanAndReopenedFromDiskAfterUnsavedChangesAreDropped()
        {
            // A freshly opened map counts as unchanged, and only the starting system sol carries
            // "(start)".
            Assert.False(manager.getDirtyState());
            Assert.Equal(new[] { "Sol (start)", "Vega", "Rigel", "Deneb" }, new[] { label("sol"), label("vega"), label("rigel"), label("deneb") });
            Assert.NotNull(manager.starmapUI.links.find(sys("sol"), sys("vega")));

            click("sol");
            // The name edit makes the map dirty, so leaving brings up the confirmation modal
            // instead of going home.
            run.Do("set HubEditorController.nameField Changed", "call StarmapEditorManager backToHome");
            Assert.True(manager.backConfirmModal.gameObject.activeSelf);
            run.Do("call BackConfirmModal cancel");
            Assert.True(manager.isActiveAndEnabled);
            // backHome leaves without saving, so the relaunch below must show the name from disk,
            // not "Changed".
            run.Do("call StarmapEditorManager backToHome", "call BackConfirmModal backHome");
            Assert.True(EditorRun.Find<EditorLauncherManager>().isActiveAndEnabled);

            run.Do("call launcher launchStarmapEditor");
            Assert.Equal("Sol (start)", label("sol"));
            // A relaunch clears the selection: the form is hidden and the nothing-selected message
            // shows.
            Assert.False(panel.formContainer.activeSelf);
            Assert.True(panel.nothingSelectedMessage.activeSelf);
            Assert.False(manager.getDirtyState());
        }

        [Fact]
        public void PropertyEditIsSavedAndReadBackByTheLauncher()
        {
            click("vega");
            // Each field writes straight into the selected system: xPos 35.5 moves only x,
            // itemOwnerField Pirates stores faction id 1, and the second location effect's
            // checkbox adds one effect.
            run.Do("set HubEditorController.nameField \"Vega Prime\"", "set HubEditorController.xPosField 35.5", "set HubEditorController.sizeField 2.5",
                "set HubEditorController.visibleField false", "set HubEditorController.spaceField space_nebula", "set HubEditorController.itemOwnerField Pirates",
                "set locationEffectFormItemTemplate#2/LocationEffectFormItem.checkBox true");

            StarSystem vega = sys("vega");
            Assert.True(manager.getDirtyState());
            Assert.Equal("Vega Prime (selected) (hidden)", label("vega"));
            // The link label is built from both display names, so renaming vega also relabels its
            // link to sol.
            Assert.Equal("Sol - Vega Prime", manager.starmapUI.links.find(sys("sol"), vega).label.text);
            Assert.Equal(new Vector2(35.5f, 10), vega.coords);
            Assert.Equal(2.5f, vega.mapSize);
            Assert.Equal("space_nebula", vega.spaceData.prefabName);
            Assert.Equal(1, vega.populateItemsOwnerId);
            Assert.Equal("effect_radiation", Assert.Single(vega.locationEffects).prefabName);
            // Captured before saving so the launcher's reloaded map can be compared with the
            // edited one.
            string edited = json(map);

            run.Do("call StarmapEditor/FileManagerController saveHandler");
            Assert.False(manager.getDirtyState());
            // After the save the map is clean, so backToHome goes straight to the launcher with no
            // modal.
            run.Do("call StarmapEditorManager backToHome");
            EditorLauncherManager launcher = EditorRun.Find<EditorLauncherManager>();
            Assert.True(launcher.isActiveAndEnabled);
            // The launcher holds its own map object read back from disk, yet it serialises the
            // same as the edited map.
            Assert.NotSame(vega, launcher.state.starMap.findByRefName("vega"));
            Assert.Equal(edited, json(launcher.state.starMap));
        }

        [Fact]
        public void OwnerWithNoRowIsKeptUntilARowIsPicked()
        {
            click("vega");
            // Selecting deneb after picking Pirates for vega, then editing deneb's name, must not
            // write the owner field's row over deneb's id 2, for which the field has no row.
            run.Do("set HubEditorController.itemOwnerField Pirates", "call \"Hub deneb\" OnPointerClick Left", "set HubEditorController.nameField Denebola");
            Assert.Equal(2, sys("deneb").populateItemsOwnerId);

            // Only an explicit pick changes the owner: Player and then Pirates ends on id 1.
            run.Do("set HubEditorController.itemOwnerField Player", "set HubEditorController.itemOwnerField Pirates");
            Assert.Equal(1, sys("deneb").populateItemsOwnerId);
        }

        [Fact]
        public void LinkAndUnlinkTwoSystems()
        {
            click("sol");
            // With sol selected, a right click on deneb links the two both ways and draws a link
            // view.
            click("deneb", "Right");
            Assert.Contains(sys("deneb"), sys("sol").links);
            Assert.Contains(sys("sol"), sys("deneb").links);
            Assert.NotNull(manager.starmapUI.links.find(sys("sol"), sys("deneb")));
            Assert.True(manager.getDirtyState());

            // The same right click again toggles the link off on both sides and removes its view.
            click("deneb", "Right");
            Assert.DoesNotContain(sys("deneb"), sys("sol").links);
            Assert.Empty(sys("deneb").links);
            Assert.Null(manager.starmapUI.links.find(sys("sol"), sys("deneb")));
        }

        [Fact]
        public void ReferencedSystemIsRefusedAndAnUnreferencedOneDeleted()
        {
            click("rigel");
            // rigel is named by the SpawnMission command, so the check shows the cannot-delete
            // message and no confirm button.
            run.Do("call HubEditorController CheckDeleteIsSafe");
            Assert.True(panel.cannotDeleteMessage.activeSelf);
            Assert.False(panel.deleteButtonConfirm.activeSelf);

            click("vega");
            // Selecting another system hides the message left over from rigel's check.
            Assert.False(panel.cannotDeleteMessage.activeSelf);
            run.Do("call HubEditorController CheckDeleteIsSafe");
            Assert.True(panel.deleteButtonConfirm.activeSelf);
            run.Do("call HubEditorController deleteSelectedHub");

            // Deleting vega also removes the links sol and rigel held to it; as those were the
            // only links, three hubs and no link views remain.
            Assert.Null(sys("vega"));
            Assert.Empty(sys("sol").links);
            Assert.Empty(sys("rigel").links);
            Assert.Equal(3, manager.starmapUI.GetComponentsInChildren<HubView>().Length);
            Assert.Empty(manager.starmapUI.GetComponentsInChildren<LinkView>());
            Assert.False(panel.formContainer.activeSelf);
            Assert.True(panel.nothingSelectedMessage.activeSelf);
            Assert.True(manager.getDirtyState());

            // A right click with nothing selected links nothing and throws nothing (the player would only print a throw).
            manager.starmapUI.hubSecondaryAction(manager.starmapUI.findHub(sys("sol")));
            run.Do("call StarmapEditor/FileManagerController saveHandler");
            Assert.Empty(sys("sol").links);
            // The file would hold "vega" as a system or as a link target, so its absence shows
            // both are gone after the save.
            Assert.DoesNotContain("vega", File.ReadAllText(package.starmapPath));
        }

        [Fact]
        public void MissionIsAttachedSavedAndCleared()
        {
            // ambush.json is written where the hub panel's load box finds it, and holds only a
            // refName.
            string missions = Path.Combine(run.folder, "Custom missions");
            Directory.CreateDirectory(missions);
            File.WriteAllText(Path.Combine(missions, "ambush.json"), new MissionData { refName = "Ambush" }.getJSONObject(false).ToString());

            click("vega");
            run.Do("call HubEditorController loadHandler", "set LoadBoxController.fileNameField ambush.json", "call LoadBoxController confirm");
            Assert.Equal("Ambush", panel.missionField.text);
            Assert.Equal("Ambush", sys("vega").missionData.refName);
            Assert.True(manager.getDirtyState());
            run.Do("call StarmapEditor/FileManagerController saveHandler");
            // A fresh package read from disk shows the mission was written into the saved star
            // map.
            Assert.Equal("Ambush", new CampaignPackage(package.path, false).starmapData.findStarSystem("vega").missionData.refName);

            // Clearing shows "[none]" and, being a change, marks the map dirty again after the
            // save.
            run.Do("call HubEditorController clearMission");
            Assert.Equal("[none]", panel.missionField.text);
            Assert.Null(sys("vega").missionData);
            Assert.True(manager.getDirtyState());
        }

        [Fact]
        public void StartingSystemIsSet()
        {
            click("deneb");
            // The button can be used only while the selected system is not already the start.
            Assert.True(panel.setStartButton.interactable);
            run.Do("call HubEditorController setStart");

            Assert.Same(sys("deneb"), map.startingSystem);
            Assert.False(panel.setStartButton.interactable);
            // The "(start)" marker moves from sol to deneb, and getData writes deneb's refName as
            // the starting system.
            Assert.Equal("Deneb (start) (selected)", label("deneb"));
            Assert.Equal("Sol", label("sol"));
            Assert.True(manager.getDirtyState());
            Assert.Equal("deneb", map.getData().startingSystem);
        }

        [Fact]
        public void StartingFleetIsEditedInTheFleetEditor()
        {
            click("sol");
            // Opens the fleet editor for sol, adds two ships and submits; they become sol's
            // populate items, and the panel field shows the count.
            run.Do("call HubEditorController fleetEditorButtonClickHandler", "call FleetEditorController addShipButtonClickHandler",
                "call FleetEditorController addShipButtonClickHandler", "call FleetEditorController submitFleet");

            Assert.Equal(2, sys("sol").populateItems.Count);
            Assert.Equal("Edit... (2 ships)", panel.populateItemsField.text);
            Assert.True(manager.getDirtyState());
        }

        [Fact]
        public void NewBlankMapIsSaved()
        {
            click("sol");
            // createNew replaces the map with an empty one and clears the hub views; it counts as
            // unsaved even with nothing in it.
            run.Do("call StarmapEditorManager createNew");
            Assert.Empty(map.starSystems);
            Assert.Empty(manager.starmapUI.GetComponentsInChildren<HubView>());
            Assert.True(manager.getDirtyState());

            run.Do("call StarmapEditor/FileManagerController saveHandler");
            // Read back from disk: the blank map was written with no systems, and the save cleared
            // the dirty flag.
            StarmapData saved = new CampaignPackage(package.path, false).starmapData;
            Assert.Empty(saved.starSystems);
            Assert.Equal("", saved.startingSystem);
            Assert.False(manager.getDirtyState());
        }
    }
}
