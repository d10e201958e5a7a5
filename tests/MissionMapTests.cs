/*
 * Checks the mission editor's 3D map on a mission written straight to disk: a three-system
 * starmap, a single player faction, and a mission in sol whose only command spawns the Raiders
 * group. After loading, tests drive the mouse and keys with screen points worked out from the main
 * camera. They then compare the spawned ships, the positioner handle, and the command's position
 * and rotation parameters. The command, spawn and ships accessors look their objects up again on
 * each use, so after a respawn they return the new objects. Dragging the handle writes the
 * command's parameters back as text, and the form, dirty state and spawned ships all follow it.
 */
using JALNERO.Core.Data;
using JALNERO.Core.DFScript.Missions;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.Mission;
using JALNERO.Editors.Unity.Mission;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static JALNERO.Core.Data.DFScript.DFScriptController;

namespace JALNERO.Editor.Tests
{
    /// <summary>
    /// The 3D map of a mission opened in the mission editor: sol, linked to vega and rigel, holds
    /// the mission, whose command spawns the item group "Raiders" (two ships) at 20,0,10 turned 90
    /// degrees. The mission form needs a faction.
    /// </summary>
    [Collection("persistent data")]
    public class MissionMapTests : System.IDisposable
    {
        private readonly EditorRun run = new EditorRun();
        private static MissionMapEditorManager map => EditorRun.Find<MissionMapEditorManager>();
        private static MissionEditorManager editor => EditorRun.Find<MissionEditorManager>();
        /// <summary>
        /// The mission has one command, so index 0 is the spawn command. spawnedItemGroups is keyed
        /// by that command.
        /// </summary>
        private static CommandData command => editor.missionData.commands[0];
        private static GameObject spawn => map.spawnedItemGroups[command];

        public MissionMapTests()
        {
            CampaignPackage package = new CampaignPackage(Path.Combine(run.campaigns, "Map"), true);
            StarmapData starmap = new StarmapData { startingSystem = "sol" };
            // Each tuple gives a system key, its map coordinates and its links. Sol links both
            // others, so from sol two wormhole labels show, and from vega only one.
            foreach ((string name, float x, float y, string[] links) in new[] { ("sol", 10f, 10f, new[] { "vega", "rigel" }), ("vega", 30f, 10f, new[] { "sol" }), ("rigel", 10f, 40f, new[] { "sol" }) })
            {
                // The display name is the key with its first letter upper-cased, so sol gives Sol.
                starmap.starSystems.Add(new StarmapData.StarSystemData { refName = name, displayName = char.ToUpper(name[0]) + name.Substring(1), coords = new Vector2(x, y), spaceData = "space_deep" });
                starmap.starSystems.Last().links.AddRange(links);
            }
            File.WriteAllText(package.starmapPath, starmap.getJSONObject(false).ToString());
            FactionData factions = new FactionData();
            factions.factions.Add(new Faction(0) { name = "Player", active = true, uniqueType = FactionUniqueType.Player });
            File.WriteAllText(package.factionDataPath, factions.getJSONObject(false).ToString());
            MissionData mission = new MissionData { starSystem = "sol" };
            ItemGroupData raiders = new ItemGroupData { displayName = "Raiders" };
            raiders.items.Add(new ItemGroupData.ItemData { count = 2, shipPresetData = new ShipPresetData { shipPrefabName = "corvette_light" } });
            mission.itemGroups.Add(raiders);
            CommandData spawnCommand = new CommandData { command = "SpawnItemGroupAtPosition" };
            // Parameters are stored as text. Position 20,0,10 and rotation 0,90,0 place the group
            // at x 20, z 10, turned 90 degrees about y.
            spawnCommand.parameterData.setValue("itemGroup", raiders.refName);
            spawnCommand.parameterData.setValue("position", "20,0,10");
            spawnCommand.parameterData.setValue("rotation", "0,90,0");
            mission.commands.Add(spawnCommand);
            File.WriteAllText(Path.Combine(package.missionPath, "ambush.json"), mission.getJSONObject(false).ToString());
            // Opens the campaign Map in the mission editor and loads ambush.json, so the spawn
            // exists before any test body runs.
            run.Do("call FileManager loadHandler", "set LoadBoxController.fileNameField Map", "call LoadBoxController confirm", "call launcher launchMissionEditor",
                "call missionEditor/FileManagerController loadHandler", "set LoadBoxController.fileNameField ambush.json", "call LoadBoxController confirm");
        }

        public void Dispose() => run.Dispose();

        /// <summary>Moves the pointer to where the main camera shows this world point.</summary>
        private void pointAt(Vector3 world, float dx = 0, float dy = 0)
        {
            // WorldToScreenPoint gives pixel coordinates, and dx and dy shift the pointer from
            // there.
            Vector3 s = Camera.main.WorldToScreenPoint(world);
            // Invariant culture writes a dot as the decimal sign, so a decimal comma cannot be
            // confused with the comma between x and y.
            run.Do(string.Format(CultureInfo.InvariantCulture, "mouse {0},{1}", s.x + dx, s.y + dy));
        }

        /// <summary>Drags the grip by dx, dy pixels; the pointer goes on to each point in then before the button is let go.</summary>
        private void drag(string grip, float dx, float dy, params string[] then)
        {
            // The grip is found by name under the handle, and the pointer starts at the
            // world-space centre of its collider.
            BoxCollider box = map.positionerHandle.transform.Find(grip).GetComponent<BoxCollider>();
            pointAt(box.transform.TransformPoint(box.center));
            // Button down at the grip, moved by the offset while held, then released, so the
            // handle receives a full drag.
            run.Do("key Mouse0 down");
            pointAt(box.transform.TransformPoint(box.center), dx, dy);
            // These points are raw screen coordinates, not world points.
            foreach (string point in then) run.Do("mouse " + point);
            run.Do("key Mouse0 up");
        }

        /// <summary>
        /// World positions of every spawned ship. Both Raiders ships stand at the group's position.
        /// </summary>
        private static Vector3[] ships => spawn.GetComponentsInChildren<DF.Export.UnitPrefab.UnitPrefabInfo>().Select(s => s.transform.position).ToArray();

        [Fact]
        public void OpeningSpawnsTheCommandsAndLabelsWormholesAndAnotherSystemReplacesThem()
        {
            Assert.Equal(new Vector3(20, 0, 10), spawn.transform.position);
            // Compared to three decimal places, since Euler angles are read back as floats.
            Assert.Equal(90f, spawn.transform.eulerAngles.y, 3);
            Assert.Equal(new[] { new Vector3(20, 0, 10), new Vector3(20, 0, 10) }, ships);
            // One label per linked system, in link order, each attached to the object it is keyed
            // by.
            Assert.Equal(new[] { "Vega", "Rigel" }, map.mapLabels.Values.Select(l => l.labelText.text));
            Assert.All(map.mapLabels, l => Assert.Same(l.Key, l.Value.attachedTo));
            // Taken before the switch. Unity's bool conversion of a destroyed object gives false,
            // which the check after the switch relies on.
            GameObject vegaWormhole = map.spawnedWormholes[0];

            run.Do("call MissionDataEditorController selectMissionSystemClick", "call \"Hub vega\" OnPointerClick left");
            Assert.Equal("vega", editor.missionData.starSystem);
            Assert.False(vegaWormhole);
            Assert.Equal(new[] { "Sol" }, map.mapLabels.Values.Select(l => l.labelText.text));
            // After switching to vega the labels are replaced, and only one group parent with two
            // ships exists, so the spawn is not doubled.
            Assert.Single(Object.FindObjectsOfType<ItemGroupParent>());
            Assert.Equal(2, ships.Length);
        }

        [Fact]
        public void ClickingAShipOrSelectSpawnSelectsItsCommandAndMovesTheHandleThere()
        {
            CommandData selected = null;
            System.EventHandler<JALNERO.Core.Events.Args.EditorEventArgsCommand> seen = (s, e) => selected = e.commandData;
            Service<EditorEvents>.GetInstance().CommandSelectExternal += seen;
            // A click on the spawn's world point selects its command, raises
            // CommandSelectExternal, and puts the handle at 20,0,10 with rotation 0,90,0.
            pointAt(new Vector3(20, 0, 10));
            run.Do("key Mouse0");
            Assert.Same(command, selected);
            Assert.Same(command, map.selectedSpawn);
            Assert.True(map.positionerHandle.gameObject.activeSelf);
            Assert.Equal(new Vector3(20, 0, 10), map.positionerHandle.transform.position);
            Assert.Equal(new Vector3(0, 90, 0), map.positionerHandle.rotationReadout);

            run.Do("call MissionMap deselectItemGroup");
            selected = null;
            Assert.False(map.positionerHandle.gameObject.activeSelf);
            // After deselecting, activating the command node followed by a wait 2 step is expected
            // to select it again and bring the camera focus to the spawn.
            run.Do("call commandNode/EditorFunctionController onActivate", "wait 2");
            Service<EditorEvents>.GetInstance().CommandSelectExternal -= seen;
            Assert.Same(command, selected);
            Assert.True(map.positionerHandle.gameObject.activeSelf);
            // Compared within 0.01 rather than exactly, since only the focus point's closeness to
            // the spawn is checked.
            Assert.True(Vector3.Distance(new Vector3(20, 0, 10), map.cameraPosition.cameraFocusPoint.transform.position) < 0.01f);
        }

        [Fact]
        public void DraggingTheHandleRewritesTheCommandAndRespawnsTheGroup()
        {
            pointAt(new Vector3(20, 0, 10));
            run.Do("key Mouse0");
            // Selecting alone leaves the mission saved, and only the drag marks it dirty.
            Assert.False(editor.getDirtyState());
            // A 100-pixel drag on the x grip changes only x, past 25, with y 0 and z 10 kept.
            // Ships, form field and dirty state all follow the rewritten position.
            drag("xAxisGrip", 100, 0);
            Vector3 moved = CommandParser.paramToVector3(command.parameterData.getValue("position"));
            Assert.True(moved.x > 25);
            Assert.Equal(new Vector3(moved.x, 0, 10), moved);
            Assert.Equal(new[] { moved, moved }, ships);
            Assert.True(editor.getDirtyState());
            // The form's X field shows the same number as invariant-culture text.
            Assert.Equal(moved.x.ToString(CultureInfo.InvariantCulture), editor.nodeEditorHelper.editors.Keys.Single().formRefs.GetComponentInChildren<JALNERO.Editors.UI.Mission.Forms.Vector3FormController>().inputX.text);

            // Under a culture writing decimal commas the command keeps its "x,y,z" text.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE writes decimals with a comma, which would clash with the commas between
            // components. The finally block restores the culture even if the drag throws.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try { drag("xAxisGrip", 100, 0); }
            finally { CultureInfo.CurrentCulture = culture; }
            Vector3 further = CommandParser.paramToVector3(command.parameterData.getValue("position"));
            Assert.True(further.x > moved.x);
            Assert.Equal(new[] { new Vector3(further.x, 0, 10), new Vector3(further.x, 0, 10) }, ships);

            // Dragging the y-rotation grip 30 pixels left adds 30 degrees: 90 becomes 120, written
            // back as 0,120,0.
            drag("yRotAxisGrip", -30, 0);
            Assert.Equal("0,120,0", command.parameterData.getValue("rotation"));
            Assert.Equal(120f, spawn.transform.eulerAngles.y, 3);
        }

        [Fact]
        public void HandleDraggedAboveTheHorizonStaysWhereItLastWas()
        {
            // With a shallow 10-degree tilt centred on the spawn, the drag ends at screen point
            // 960,1000. The position must keep the last x reached, with y 0 and z 10, and the
            // handle must sit there.
            run.Do("set CameraPosition.cameraFocusPointRotation 10,0,0", "call CameraPosition setCameraPositionInstant 20,0,10");
            pointAt(new Vector3(20, 0, 10));
            run.Do("key Mouse0");
            drag("xAxisGrip", 100, 0, "960,1000");
            Vector3 moved = CommandParser.paramToVector3(command.parameterData.getValue("position"));
            Assert.True(moved.x > 25);
            Assert.Equal(new Vector3(moved.x, 0, 10), moved);
            Assert.Equal(moved, map.positionerHandle.transform.position);
        }

        [Fact]
        public void SpawnFollowsItsFormAndItemGroupAndVanishesWithItsCommand()
        {
            pointAt(new Vector3(20, 0, 10));
            // Typing -15 in the form's X field moves both ships and the handle to -15,0,10.
            run.Do("key Mouse0", "set commandNode/Vector3FormController#1.inputX -15");
            Assert.Equal(new[] { new Vector3(-15, 0, 10), new Vector3(-15, 0, 10) }, ships);
            Assert.Equal(new Vector3(-15, 0, 10), map.positionerHandle.transform.position);

            // Adding a ship in the group's fleet editor respawns the group with three ships and
            // three shipStock entries.
            run.Do("call itemGroupsListController/ItemGroupsListItem editButtonClick", "call FleetEditorController addShipButtonClickHandler", "call FleetEditorController submitFleet");
            Assert.Equal(3, ships.Length);
            Assert.Equal(3, editor.state.shipStock.Count);

            // Deleting the command node removes its spawn, every ship object and all shipStock
            // entries.
            run.Do("call commandNode OnPointerClick right", "call \"Context menu\" select Delete");
            Assert.Empty(map.spawnedItemGroups);
            Assert.Empty(Object.FindObjectsOfType<DF.Export.UnitPrefab.UnitPrefabInfo>());
            Assert.Empty(editor.state.shipStock);
        }

        [Fact]
        public void StartCameraIsTakenFromTheMapCameraAndRecalled()
        {
            // Copies the camera's focus point, rotation and distance into the mission, marks it
            // dirty, and shows position and rotation in the readout.
            run.Do("set CameraPosition.cameraFocusPointRotation 30,60,0", "call CameraPosition setCameraPositionInstant 5,0,7", "call CameraPosition setCameraDistanceInstant 250",
                "call MissionDataEditorController setStartingCameraPositionHandler");
            Assert.True(editor.getDirtyState());
            Assert.Equal(new Vector3(5, 0, 7), editor.missionData.startCameraPosition);
            Assert.Equal(new Vector3(30, 60, 0), editor.missionData.startCameraRotation);
            Assert.Equal(250f, editor.missionData.startCameraDistance);
            Assert.Equal("Pos: 5, 0, 7  ||  Rot: 30, 60, 0", editor.missionDataEditorController.missionStartCameraReadoutField.text);

            // The camera is moved elsewhere first, so the recall is seen to restore all three
            // values.
            run.Do("set CameraPosition.cameraFocusPointRotation 45,0,0", "call CameraPosition setCameraPositionInstant 0,0,0", "call CameraPosition setCameraDistanceInstant 100",
                "call MissionDataEditorController recallStartingCameraPositionHandler");
            Assert.Equal(new Vector3(5, 0, 7), map.cameraPosition.cameraFocusPoint.transform.position);
            Assert.Equal(250f, map.cameraPosition.cameraDistance);
            Assert.Equal(new Vector3(30, 60, 0), map.cameraPosition.cameraFocusPointRotation);
        }
    }
}
