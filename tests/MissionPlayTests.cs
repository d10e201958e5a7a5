/*
 * Drives the mission editor's play-settings panel through scripted UI commands and checks what
 * reaches the mission's test overrides, the saved file and the game supervisor. The constructor
 * runs before every test. It writes a campaign package to disk (factions, star map and campaign
 * commands), loads it in the launcher and opens the mission editor. It then saves a blank mission
 * as other.json and starts a new, unsaved one. The printed helper captures console output so the
 * star map that the game prints can be parsed back by ships. The xUnit collection makes these
 * tests share the persistent-data folder and run one at a time.
 */
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFEditor;
using JALNERO.Core.Data.DFScript;
using JALNERO.Core.Supervisor;
using JALNERO.Editors.UI.Files;
using JALNERO.Editors.UI.Launcher;
using JALNERO.Editors.UI.Mission;
using JALNERO.Editors.UI.Mission.Play;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace JALNERO.Editor.Tests
{
    /// <summary>
    /// Play-testing a mission from the mission editor, on a campaign of five systems: sol (start) links
    /// vega, deneb and altair (hidden); vega links rigel. Every system holds a corvette of the Pirates,
    /// the Player's enemies. The campaign spawns missions/other.json at deneb, then missions/test.json at vega.
    /// </summary>
    [Collection("persistent data")]
    public class MissionPlayTests : System.IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every fact and calls Dispose afterwards, so each test
        /// gets its own run and disposes it.
        /// </summary>
        private readonly EditorRun run = new EditorRun();
        /// <summary>
        /// Assigned inside the Path.Combine call in the constructor, so it holds the full path of
        /// the Camp folder under run.campaigns. Later tests compare the launcher's package path
        /// against it and build the path of the saved mission from it.
        /// </summary>
        private readonly string camp;
        /// <summary>
        /// These properties look up the live objects on every access, so after a load they follow
        /// whatever the editor currently holds.
        /// </summary>
        private MissionEditorManager editor => EditorRun.Find<MissionEditorManager>();
        private PlaySettingsController play => EditorRun.Find<PlaySettingsController>();
        /// <summary>
        /// Reads testOverrides of the mission currently loaded, so after a save and reload it
        /// reflects the data read back from disk.
        /// </summary>
        private LaunchOverridesData overrides => editor.missionData.testOverrides;
        private SupervisorService game => Service<SupervisorService>.GetInstance();

        public MissionPlayTests()
        {
            // The second argument is passed as the constructor requires; the package paths used
            // below come from this object.
            CampaignPackage package = new CampaignPackage(camp = Path.Combine(run.campaigns, "Camp"), true);
            FactionData factions = new FactionData();
            Faction player = new Faction(0) { name = "Player", active = true, uniqueType = FactionUniqueType.Player };
            // Faction 1 is the Player's enemy, and every system below is owned by faction 1
            // through populateItemsOwnerId.
            player.enemies.Add(new FactionReference { factionId = 1 });
            factions.factions.Add(player);
            factions.factions.Add(new Faction(1) { name = "Pirates", active = true });
            StarmapData map = new StarmapData { startingSystem = "sol" };
            // Each row is a system followed by its links; links are written per system, so sol
            // lists vega and vega lists sol separately.
            string[][] systems = { new[] { "sol", "vega", "deneb", "altair" }, new[] { "vega", "sol", "rigel" }, new[] { "rigel", "vega" }, new[] { "deneb", "sol" }, new[] { "altair", "sol" } };
            foreach (string[] s in systems)
            {
                // displayName capitalises the first letter, so "vega" becomes "Vega" as seen in
                // the dropdowns. Altair is the only system hidden from the star map.
                StarmapData.StarSystemData system = new StarmapData.StarSystemData { refName = s[0], displayName = char.ToUpper(s[0][0]) + s[0].Substring(1), spaceData = "space_deep", isVisibleOnStarmap = s[0] != "altair", populateItemsOwnerId = 1 };
                system.links.AddRange(s.Skip(1));
                system.populateItems.Add(new ShipPresetData { shipPrefabName = "corvette_light" });
                map.starSystems.Add(system);
            }
            // The order of these calls fixes the order of the campaign's commands, with other.json
            // first and test.json second.
            spawn(package.campaignData, "missions/other.json", "deneb");
            spawn(package.campaignData, "missions/test.json", "vega");
            File.WriteAllText(package.factionDataPath, factions.getJSONObject(false).ToString());
            File.WriteAllText(package.starmapPath, map.getJSONObject(false).ToString());
            // The campaign data is written only after spawn has added its commands, so both
            // SpawnMission commands are on disk.
            File.WriteAllText(package.campaignDataPath, package.campaignData.getJSONObject(false).ToString());
            // Loads Camp through the launcher's load dialog, opens the mission editor and starts a
            // new mission.
            run.Do("call FileManager loadHandler", "set LoadBoxController.fileNameField Camp", "call LoadBoxController confirm",
                "call launcher launchMissionEditor", "call missionEditor/FileManagerController newHandler");
            // Gives the campaign's missions/other.json command a real file. The following new
            // mission leaves each test with an unsaved, unnamed mission.
            saveAs("other.json");
            run.Do("call missionEditor/FileManagerController newHandler");
        }

        private static void spawn(CampaignData campaign, string mission, string system)
        {
            // Builds the same shape of SpawnMission command that the launch test later expects the
            // game to receive for the play-test start.
            var command = new DFScriptController.CommandData { command = "SpawnMission" };
            command.parameterData.setValue("mission", mission);
            command.parameterData.setValue("starSystem", system);
            campaign.commands.Add(command);
        }

        public void Dispose() => run.Dispose();

        /// <summary>
        /// Opens Save As, types the name and confirms; the file lands under the campaign's missions
        /// folder.
        /// </summary>
        private void saveAs(string name) => run.Do("call missionEditor/FileManagerController saveAsHandler", "set LoadBoxController.fileNameField " + name, "call LoadBoxController confirm");

        /// <summary>What the commands print, the game's lines included.</summary>
        private string printed(params string[] commands)
        {
            // Console.Out is swapped only for the duration of the commands, so both the editor's
            // and the game's lines are captured.
            TextWriter console = System.Console.Out;
            StringWriter printed = new StringWriter();
            System.Console.SetOut(printed);
            try { run.Do(commands); }
            finally { System.Console.SetOut(console); }
            return printed.ToString();
        }

        /// <summary>"owner:ships" of each system, in the last star map the game printed.</summary>
        private static string[] ships(string printed, params string[] systems)
        {
            StarmapData map = new StarmapData();
            // Takes the last printed star map; Last throws if the output holds none.
            string line = printed.Split('\n').Last(l => l.StartsWith("[game] star map: "));
            // The JSON after the prefix wraps the map in a "StarmapData" field whose first list
            // element holds the star map data.
            map.parse(new Defective.JSON.JSONObject(line.Substring("[game] star map: ".Length)).GetField("StarmapData").list[0]);
            // Formats each system as owner, colon, then comma-joined ship prefabs. A Pirate system
            // with one corvette gives "1:corvette_light"; an emptied system owned by the Player
            // gives "0:".
            return systems.Select(s => map.findStarSystem(s).populateItemsOwnerId + ":" + string.Join(",", map.findStarSystem(s).populateItems.Select(p => p.shipPrefabName))).ToArray();
        }

        /// <summary>
        /// One entry per override row: the system name, a space, then the fleet button text, such
        /// as "Deneb Edit... (1 ships)".
        /// </summary>
        private string[] rows() => play.locationSettingsItems.Select(r => r.locationNameField.text + " " + r.locationFleetField.text).ToArray();

        [Fact]
        public void SettingsAreAppliedToTheMissionAndSaved()
        {
            saveAs("test.json");
            run.Do("call missionEditor/FileManagerController showPlaySettings");
            // The campaign's spawn system for test.json comes first, marked "S:", followed by the
            // blank spacer. The rest are the other visible systems in star-map order; hidden
            // altair is left out.
            Assert.Equal(new[] { "Please select", "S: Vega", " ", "Sol", "Rigel", "Deneb" }, play.locationDropdownField.options.Select(o => o.text));

            run.Do("set PlaySettingsController.locationDropdownField \"S: Vega\"");
            // Choosing vega offers only its links, sol and rigel, as arrival points, and one empty
            // override row appears per link.
            Assert.Equal(new[] { "Please select", "Sol", "Rigel" }, play.arriveViaDropdownField.options.Select(o => o.text));
            Assert.Equal(new[] { "Sol Edit... (0 ships)", "Rigel Edit... (0 ships)" }, rows());

            // A system picked on the star map becomes the start; each neighbour gets one override, owned by the player.
            run.Do("call \"playSettings/Hub sol\" OnPointerClick left", "set PlaySettingsController.arriveViaDropdownField Deneb",
                "set PlaySettingsController.playerResourcesField 500",
                "call PlaySettingsController playerFleetEditorButtonClickHandler", "call FleetEditorController addShipButtonClickHandler",
                "set Ship.shipDropDown Carrier", "call Ship countChangeHandler 3", "call FleetEditorController submitFleet",
                "call PlaySettingsController techEditorButtonClickHandler", "call \"shipList/templateItem#1\" OnPointerClick left", "call TechEditorController submitTech",
                "call \"locationSettingsControllerTemplate#2\" starSystemFleetEditorButtonClickHandler", "call FleetEditorController addShipButtonClickHandler",
                "set Ship.shipDropDown \"Heavy Frigate\"", "call FleetEditorController submitFleet");
            // Three carriers were counted into the player fleet.
            Assert.Equal("Edit... (3 ships)", play.playerStartingFleetField.text);
            // With sol as the start, the rows switch to sol's links, hidden altair included. Row
            // #2 is deneb, which holds the heavy frigate.
            Assert.Equal(new[] { "Vega Edit... (0 ships)", "Deneb Edit... (1 ships)", "Altair Edit... (0 ships)" }, rows());
            // Overrides persist across the start change. The vega choice added sol and rigel; the
            // sol choice added vega, deneb and altair, and sol was not added again.
            Assert.Equal(new[] { "sol", "rigel", "vega", "deneb", "altair" }, overrides.starSystemOverrides.Select(o => o.starSystem));
            Assert.All(overrides.starSystemOverrides, o => Assert.Equal(0, o.populateItemsOwnerId));

            // Apply only closes the panel and marks the mission dirty. The save, new and load that
            // follow prove that the values survive a round trip through the file.
            run.Do("call PlaySettingsController applyButtonHandler");
            Assert.False(play.gameObject.activeSelf);
            Assert.True(editor.getDirtyState());
            run.Do("call missionEditor/FileManagerController saveHandler", "call missionEditor/FileManagerController newHandler",
                "call missionEditor/FileManagerController loadHandler", "set LoadBoxController.fileNameField test.json", "call LoadBoxController confirm");
            Assert.Equal(("sol", "deneb", 500), (overrides.startLocationSystem, overrides.startingFleetArrivedFrom, overrides.playerResources));
            // The dropdown label "Carrier" is stored as the prefab name "carrier".
            Assert.Equal("3 carrier", overrides.playerStartingFleet.items.Select(i => i.count + " " + i.shipPresetData.shipPrefabName).Single());
            Assert.Equal("0:corvette_light", overrides.startingTech.SelectMany(t => t.levelData.Select(l => t.factionId + ":" + l.techPrefabName)).Single());
            // The dropdown label "Heavy Frigate" is stored as "frigate_heavy".
            Assert.Equal("frigate_heavy", overrides.starSystemOverrides.Single(o => o.starSystem == "deneb").populateItems.Single().shipPrefabName);
        }

        [Fact]
        public void PlayIsRefusedWhileTheSettingsAreInvalid()
        {
            saveAs("test.json");
            // With no start chosen, launching the mission opens the play settings instead of
            // starting the game.
            run.Do("call missionEditor/FileManagerController launchMission");
            Assert.True(play.gameObject.activeSelf);
            Assert.False(play.applyAndLaunchButton.interactable);

            // A start with no arrival, and the spacer that clears the start, stay invalid: Play opens the settings again.
            run.Do("set PlaySettingsController.locationDropdownField \"S: Vega\"");
            Assert.False(play.applyAndLaunchButton.interactable);
            run.Do("call PlaySettingsController applyAndPlayButtonHandler");
            Assert.True(play.gameObject.activeSelf);
            // A start plus an arrival point makes the settings valid.
            run.Do("set PlaySettingsController.arriveViaDropdownField Rigel");
            Assert.True(play.applyAndLaunchButton.interactable);
            run.Do("set PlaySettingsController.locationDropdownField \" \"");
            // Picking the spacer clears the start to an empty string, which makes the settings
            // invalid again.
            Assert.Equal("", overrides.startLocationSystem);
            Assert.False(play.applyAndLaunchButton.interactable);
            // No match was started at any point, because every attempt was refused.
            Assert.False(game.matchRunning);
        }

        [Fact]
        public void LaunchSavesFirstHandsTheTestCampaignToTheGameAndComesBackToTheMission()
        {
            // Nothing has been saved yet here. Vega is clicked before sol, so the overrides also
            // hold vega's neighbour rigel.
            run.Do("call missionEditor/FileManagerController showPlaySettings", "call \"playSettings/Hub vega\" OnPointerClick left",
                "call \"playSettings/Hub sol\" OnPointerClick left", "set PlaySettingsController.arriveViaDropdownField Deneb",
                "call \"locationSettingsControllerTemplate#2\" starSystemFleetEditorButtonClickHandler", "call FleetEditorController addShipButtonClickHandler",
                "set Ship.shipDropDown \"Heavy Frigate\"", "call FleetEditorController submitFleet", "call PlaySettingsController applyAndPlayButtonHandler");
            // A mission never saved asks for a name first; the launch follows the save.
            Assert.Equal("Save mission", EditorRun.Find<LoadBoxController>().titleLabel.text);
            Assert.False(game.matchRunning);
            // Confirming the name saves the mission and then launches it; printed captures what
            // the game prints during the launch.
            string output = printed("set LoadBoxController.fileNameField test.json", "call LoadBoxController confirm");
            string test = Path.Combine(camp, "missions", "test.json");
            Assert.True(File.Exists(test));

            CampaignData data = game.startedCampaignData;
            Assert.Equal(SupervisorService.GameMode.Campaign, game.startedGameMode);
            // The game gets the chosen start and arrival, with the campaign starting in tactical
            // mode.
            Assert.Equal(("sol", "deneb", true), (data.startLocationSystem, data.startingFleetArrivedFrom, data.startInTacticalMode));
            // Only one trigger reaches the game, a CampaignStart active at the start. It fires the
            // execute input of a command that spawns this mission at the chosen start, not at
            // vega.
            DFScriptController.TriggerData start = data.triggers.Single();
            Assert.Equal(("CampaignStart", true), (start.conditionType, start.activeAtStart));
            DFScriptController.CommandData command = data.commands.Single(c => c.refName == start.onActivate.Single().targetRefName);
            Assert.Equal("execute", start.onActivate.Single().targetInputName);
            Assert.Equal(("SpawnMission", "missions/test.json", "sol"), (command.command, command.parameterData.getValue("mission"), command.parameterData.getValue("starSystem")));
            // The printed star map: the start system of enemies is emptied; overrides reach its neighbours only (rigel's, from vega, does not).
            Assert.Single(output.Split('\n'), l => l.StartsWith("[game] star map: "));
            Assert.Equal(new[] { "1:", "0:frigate_heavy", "0:", "1:corvette_light" }, ships(output, "sol", "deneb", "vega", "rigel"));

            // The game hands back: the campaign reopens straight into the mission editor on this mission, not the campaign's first.
            run.Do("reload");
            Assert.Equal(camp, EditorRun.Find<EditorLauncherManager>().campaignPackage.path);
            Assert.True(editor.isActiveAndEnabled);
            Assert.Equal(test, editor.fileManagerController.loadedFile.FullName);
            Assert.Equal("sol", overrides.startLocationSystem);
            Assert.Equal(("", ""), (SupervisorService.recoverToCampaign, SupervisorService.recoverToMission));
        }

        [Fact]
        public void RunsLeaveTheCampaignAsItWasAndALaterSaveOnlySaves()
        {
            saveAs("test.json");
            run.Do("call missionEditor/FileManagerController showPlaySettings", "set PlaySettingsController.locationDropdownField \"S: Vega\"",
                "set PlaySettingsController.arriveViaDropdownField Rigel", "call PlaySettingsController applyAndPlayButtonHandler");
            // The mission is already saved and the settings are valid, so the match starts at
            // once.
            Assert.True(game.matchRunning);

            // The campaign still spawns the mission at vega alone, and a second run from sol gets the campaign's two commands and its own,
            // with rigel, which the first run overrode, as the star map has it.
            run.Do("call missionEditor/FileManagerController showPlaySettings");
            Assert.Equal(new[] { "Please select", "S: Vega", " ", "Sol", "Rigel", "Deneb" }, play.locationDropdownField.options.Select(o => o.text));
            string output = printed("set PlaySettingsController.locationDropdownField Sol", "set PlaySettingsController.arriveViaDropdownField Deneb",
                "call PlaySettingsController applyAndPlayButtonHandler");
            Assert.Equal(3, game.startedCampaignData.commands.Count);
            Assert.Equal(new[] { "1:corvette_light" }, ships(output, "rigel"));

            // A plain save after the runs prints no match line, so saving does not launch
            // anything.
            Assert.DoesNotContain("[game] match", printed("call missionEditor/FileManagerController saveHandler"));
        }
    }
}
