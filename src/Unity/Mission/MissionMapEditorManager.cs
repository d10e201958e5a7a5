/*
 * Runs the 3D side of the mission map editor: it builds a star system's wormholes, labels and
 * tactical space, creates a Mission, and spawns a movable handle object for each
 * "SpawnItemGroupAtPosition" command. spawnedItemGroups maps each such command to its handle and
 * is the shared state used for selection, respawning and deletion. Editor events keep the scene in
 * step with the script and item group data, and Update writes positioner handle moves back into
 * the selected command's parameters. setupStarSystem must run before the event handlers and Update
 * can do anything useful, because they rely on missionData and mission.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using JALNERO.Core;
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;
using JALNERO.Core.DFScript.Missions;
using JALNERO.Core.DFScript.Missions.Items;
using JALNERO.Core.Events.Args;
using JALNERO.Core.GameState;
using JALNERO.Core.Starmap;
using JALNERO.Core.Tactical;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.ThreeD.Axis;
using DF.Export.UnitPrefab;
using UnityEngine;

namespace JALNERO.Editors.Unity.Mission
{
    /// <summary>
    /// This is the heart of the mission map editor. 
    /// It handles spawning map markers and ItemGroups in the 3D space.
    /// 
    /// This class should only be concerned with 3D gizmos and other new Unity
    /// game objects that will be spawned and destroyed during the life of the editor.
    /// </summary>
    public class MissionMapEditorManager : MonoBehaviour
    {
        public State state;

        public List<GameObject> spawnedWormholes;
        public GameObject mapHub;

        //All game objects spawned.
        public List<GameObject> spawnedMapObjects;

        /// <summary>
        /// Keyed by wormhole object; cleanUp looks up each wormhole's label here, so every entry in
        /// spawnedWormholes needs a label.
        /// </summary>
        public Dictionary<GameObject, UI.Mission.MapLabel> mapLabels = new Dictionary<GameObject, UI.Mission.MapLabel>();


        //I'm aware that this is a horrible hack to handle disruptions from storing commands.
        public Dictionary<DFScriptController.CommandData, GameObject> spawnedItemGroups =
            new Dictionary<DFScriptController.CommandData, GameObject>();

        /// <summary>
        /// Scratch list refilled on each script data event. Commands are collected first and
        /// handled afterwards, because updating or deleting changes spawnedItemGroups, which cannot
        /// be changed while it is being enumerated.
        /// </summary>
        private List<DFScriptController.CommandData> commandsToUpdate =
            new List<DFScriptController.CommandData>();
        /// <summary>
        /// Second scratch list for that two-pass handling: commands whose handles are to be
        /// removed.
        /// </summary>
        private List<DFScriptController.CommandData> commandsDeleted =
            new List<DFScriptController.CommandData>();

        /// <summary>
        /// Set in setupStarSystem and reset to null by cleanUp. itemGroupChangeHandler and spawnAll
        /// read it, so they need a map to be set up.
        /// </summary>
        private MissionData missionData;

        /// <summary>
        /// Command that the positioner handle follows; while it is null, Update writes nothing
        /// back.
        /// </summary>
        public DFScriptController.CommandData selectedSpawn;

        /// <summary>
        /// Editor objects.
        /// These reference objects in the scene that drive the editor. Just makes things easier.
        /// </summary>
        public ThreeDAxisHandle positionerHandle;
        public UI.ThreeD.ThreeDEditorController threeDEditorController;
        public CameraPosition cameraPosition;

        /// <summary>
        /// Templates.
        /// </summary>
        public UI.Mission.MapLabel mapLabelTemplate;

        /// <summary>
        /// Main mission object.
        /// Handles playing and setting up mission map.
        /// </summary>
        public JALNERO.Core.DFScript.Missions.Mission mission;

        /// <summary>
        /// Last handle pose seen. handleHasMoved compares against these values, and code that
        /// places the handle itself updates them so that the placement is not taken for a user
        /// move.
        /// </summary>
        Vector3 lastHandlePosition = Vector3.zero;
        Vector3 lastHandleRotation = Vector3.zero;

        public void Awake()
        {
            // Hides the template so that only the label copies made from it are shown.
            mapLabelTemplate.gameObject.SetActive(false);
        }

        public void OnDestroy()
        {
        }

        public void OnEnable()
        {
            // Each subscription here has a matching removal in OnDisable, so a disabled manager
            // does not react to editor events.
            Service<EditorEvents>.GetInstance().ScriptControllerDataChange += editorDataChangeHandler;
            Service<EditorEvents>.GetInstance().MissionItemGroupDataChange += itemGroupChangeHandler;
            Service<EditorEvents>.GetInstance().EditorFunction += editorFunctionHandler;

        }

        public void OnDisable()
        {
            Service<EditorEvents>.GetInstance().ScriptControllerDataChange -= editorDataChangeHandler;
            Service<EditorEvents>.GetInstance().MissionItemGroupDataChange -= itemGroupChangeHandler;
            Service<EditorEvents>.GetInstance().EditorFunction -= editorFunctionHandler;
        }

        /// <summary>
        /// Only the "selectSpawn" function is handled, and its target object is cast to a command.
        /// The command is selected before the camera moves, because selecting is what places the
        /// positioner handle that the camera centers on.
        /// </summary>
        void editorFunctionHandler(object sender, EditorEventArgsFunction e)
        {
            if (e.attr.functionInternalName == "selectSpawn")
            {
                Debug.Log(((DFScriptController.CommandData) e.targetObject).command);
                selectItemGroup((DFScriptController.CommandData) e.targetObject);
                cameraPosition.setCameraPosition(positionerHandle.transform.position);
                cameraPosition.setCameraDistanceByFraction(1f);
            }
        }

        /// <summary>
        /// Brings mission.missionItemGroups in line with missionData.itemGroups. Groups that are
        /// new are added, existing groups have their presets refreshed, and groups whose refName is
        /// no longer listed are deleted together with their ships. For example, data with A and B
        /// against a mission with A and C adds B, refreshes A and removes C.
        /// </summary>
        private void itemGroupChangeHandler(object sender, EditorEventArgsItemGroup e)
        {
            List<string> validMissionItemGroups = new List<string>();

            for (int i = 0; i < missionData.itemGroups.Count; i++)
            {
                if (!mission.missionItemGroups.ContainsKey(missionData.itemGroups[i].refName))
                {
                    mission.addMissionItemGroup(missionData.itemGroups[i]);
                }
                else
                {
                    mission.missionItemGroups[missionData.itemGroups[i].refName].updatePresetsToIncludeDefaults();
                }

                validMissionItemGroups.Add(missionData.itemGroups[i].refName);
            }

            // Names to remove are collected first, because deleteSpawnedMissionItemGroup removes
            // entries from the dictionary that is being enumerated.
            List<string> missionItemGroupsToRemove = new List<string>();

            foreach (var v in mission.missionItemGroups)
            {
                if (!validMissionItemGroups.Contains(v.Key))
                {
                    missionItemGroupsToRemove.Add(v.Key);
                }
            }

            for (int i = 0; i < missionItemGroupsToRemove.Count; i++)
            {
                deleteSpawnedMissionItemGroup(missionItemGroupsToRemove[i]);
            }
        }

        /// <summary>
        /// Input is checked first, so a click can change the selection before the handle is
        /// compared with its last pose.
        /// </summary>
        public void Update()
        {
            checkInputs();

            if (selectedSpawn != null && handleHasMoved())
            {
                // Invariant culture keeps '.' as the decimal separator, so the comma-separated
                // parts can be told apart. For example, (1.5, 0, -2) is stored as "1.5,0,-2".
                selectedSpawn.parameterData.setValue("position", string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}",
                    lastHandlePosition.x, lastHandlePosition.y, lastHandlePosition.z));
                selectedSpawn.parameterData.setValue("rotation", string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}",
                    lastHandleRotation.x, lastHandleRotation.y, lastHandleRotation.z));

                // Respawns the group at the new pose before other editors are told that the
                // command changed.
                updateSpawnedItemPositionFromForm(selectedSpawn);

                Service<EditorEvents>.GetInstance().FireCommandChangeExternal(selectedSpawn);
            }
        }
        
        /// <summary>
        /// Does nothing unless checkSpawns is set. With a single SpawnItemGroupAtPosition command,
        /// that command is deleted if it has left the script but is still spawned, respawned if it
        /// is spawned, or spawned if it is not. With no command given, every spawned command is
        /// checked against the whole script.
        /// </summary>
        private void editorDataChangeHandler(object sender, EditorEventArgsScriptControllerData e)
        {
            //This isn't efficient AT ALL. Fortunately this is only for editors, so user performance can not be impacted.
            if (e.checkSpawns)
            {
                commandsToUpdate.Clear();
                commandsDeleted.Clear();

                var scriptCommands = e.scriptController.getAllCommands();

                if (e.commandData != null)
                {
                    if (e.commandData.command == "SpawnItemGroupAtPosition")
                    {
                        if (!scriptCommands.Contains(e.commandData) && spawnedItemGroups.ContainsKey(e.commandData))
                        {
                            commandsDeleted.Add(e.commandData);
                        }
                        else if (spawnedItemGroups.ContainsKey(e.commandData))
                        {
                            commandsToUpdate.Add(e.commandData);
                        }
                        else
                        {
                            spawnItemGroup(e.commandData);
                        }
                    }
                }
                else
                {
                    // Compares each spawned command with every script command by reference.
                    // Commands still in the script are respawned and the others are deleted. This
                    // pass does not spawn script commands that have no handle yet.
                    foreach (KeyValuePair<DFScriptController.CommandData, GameObject> pair in spawnedItemGroups)
                    {
                        for (int i = 0; i < scriptCommands.Count; i++)
                        {
                            if (pair.Key == scriptCommands[i])
                            {
                                commandsToUpdate.Add(scriptCommands[i]);
                            }
                        }

                        if (!scriptCommands.Contains(pair.Key))
                        {
                            commandsDeleted.Add(pair.Key);
                        }
                    }
                }
                

                // Runs after enumeration ends, because both calls add to or remove from
                // spawnedItemGroups.
                for (int i = 0; i < commandsToUpdate.Count; i++)
                {
                    updateSpawnedItemPositionFromForm(commandsToUpdate[i]);
                }
                for (int i = 0; i < commandsDeleted.Count; i++)
                {
                    deleteSpawnedItem(commandsDeleted[i]);
                }
            }
        }

        /// <summary>
        /// Sets up editor for a given map.
        /// </summary>
        public void setupStarSystem(State state, MissionData missionData, StarmapData.StarSystemData starSystemData)
        {
            // cleanUp resets missionData to null, so the new value can only be assigned after it.
            deselectItemGroup();
            cleanUp();

            //Initialize this first, spawning items in the 3D space requires it. 
            this.missionData = missionData;

            StarSystem location = null;

            // The star system is looked up by refName in the state's star map. The wormhole
            // objects come from unpacking that system.
            location = state.starMap.findByRefName(starSystemData.refName);

            //Spawn in visual representations of stargates (as well as create clickable stargate objects).
            spawnedWormholes = location.Unpack();
            mapHub = location.hub;

            for (int i = 0; i < spawnedWormholes.Count; i++)
            {
                // Creates one label per wormhole, stored under the wormhole object so that cleanUp
                // can destroy it later.
                UI.Mission.MapLabel newLabel = JALNERO.UI.UIController
                    .createFromTemplate<JALNERO.Editors.UI.Mission.MapLabel>(mapLabelTemplate.gameObject);
                newLabel.init(spawnedWormholes[i], spawnedWormholes[i].name);
                mapLabels.Add(spawnedWormholes[i], newLabel);
            }

            // The tactical space and the Mission are created before spawnAll, because spawning
            // parses commands through mission.
            Service<TacticalSceneService>.GetInstance().createSpace(location.spaceData);
            mission = new JALNERO.Core.DFScript.Missions.Mission(missionData, location, state);

            spawnAll();
        }

        /// <summary>
        /// Removes everything a setup created: wormhole labels, wormholes, the hub, item group
        /// handles with their ships, and any leftover objects tagged with ItemGroupParent. Labels
        /// use the deferred Destroy, while other objects are destroyed immediately. The hub is only
        /// removed when a wormhole list exists.
        /// </summary>
        public void cleanUp()
        {
            if (spawnedWormholes != null)
            {
                for (int i = 0; i < spawnedWormholes.Count; i++)
                {
                    GameObject.Destroy(mapLabels[spawnedWormholes[i]].gameObject);
                    GameObject.DestroyImmediate(spawnedWormholes[i]);
                }

                spawnedWormholes.Clear();
                mapLabels.Clear();

                if (mapHub != null)
                {
                    GameObject.DestroyImmediate(mapHub);
                }
            }

            foreach (KeyValuePair<DFScriptController.CommandData, GameObject> pair in spawnedItemGroups)
            {
                // Ships are released before their handle is destroyed, because
                // destroySpawnedShipStock finds them through the handle's transform and matches
                // nothing once it is gone.
                destroySpawnedShipStock(pair.Key);
                GameObject.DestroyImmediate(pair.Value);
            }

            spawnedItemGroups.Clear();

            // Also catches tagged handles that are not in spawnedItemGroups.
            ItemGroupParent[] itemGroupParents = GameObject.FindObjectsOfType<ItemGroupParent>();
            for (int i = 0; i < itemGroupParents.Length; i++)
            {
                GameObject.DestroyImmediate(itemGroupParents[i].gameObject);
            }

            missionData = null;
        }

        /// <summary>
        /// Spawns an ItemGroup (created by an editor earlier.)
        /// </summary>
        public void spawnItemGroup(DFScriptController.CommandData command)
        {
            ItemGroupData itemGroupData = getMissionItemGroupData(command.parameterData.getValue("itemGroup"));

            if (itemGroupData != null)
            {
                mission.commandScheduler.commandParser.parse(command, false);
            }
            else
            {
                return;
            }

            var gameObjects = mission.missionItemGroups[itemGroupData.refName].getGameObjects();
            List<GameObject> spawnedParents = new List<GameObject>();

            for (int i = 0; i < gameObjects.Count; i++)
            {
                // Roots already tagged as handles belong to commands that were spawned earlier, so
                // they are left out. This keeps one command from taking over another's objects.
                if (gameObjects[i].transform.parent == null &&
                    gameObjects[i].GetComponent<ItemGroupParent>() == null)
                {
                    spawnedParents.Add(gameObjects[i]);
                }
            }

            if (spawnedParents.Count == 1)
            {
                spawnedParents[0].AddComponent<ItemGroupParent>();
                // "(S)" marks a handle that is the group's own single root instead of a new empty
                // object.
                spawnedParents[0].name = $"Handle (S) for {itemGroupData.displayName}";
                spawnedItemGroups.Add(command, spawnedParents[0]);

                spawnedItemGroups[command].transform.position =
                    CommandParser.paramToVector3(command.parameterData.getValue("position"));
                spawnedItemGroups[command].transform.rotation =
                    Quaternion.Euler(CommandParser.paramToVector3(command.parameterData.getValue("rotation")));
            }
            else
            {
                GameObject itemGroupParent = new GameObject($"Handle for {itemGroupData.displayName}");
                itemGroupParent.AddComponent<ItemGroupParent>();

                spawnedItemGroups.Add(command, itemGroupParent);
                spawnedItemGroups[command].transform.position =
                    CommandParser.paramToVector3(command.parameterData.getValue("position"));
                spawnedItemGroups[command].transform.rotation =
                    Quaternion.Euler(CommandParser.paramToVector3(command.parameterData.getValue("rotation")));
                
                // Passing true keeps each root's world pose while it is parented under the
                // already-placed handle, so the roots do not jump. Later handle moves then carry
                // them along.
                for (int i = 0; i < spawnedParents.Count; i++)
                {
                    spawnedParents[i].transform.SetParent(itemGroupParent.transform, true);
                }
            }
        }

        /// <summary>
        /// Linear search of the mission's item groups by refName. It returns the first match, or
        /// null when none matches.
        /// </summary>
        ItemGroupData getMissionItemGroupData(string refName)
        {
            for (int i = 0; i < mission.missionData.itemGroups.Count; i++)
            {
                if (mission.missionData.itemGroups[i].refName == refName)
                {
                    return mission.missionData.itemGroups[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Destroys and erases every ship of the group that still has a game object, clears the
        /// ship list, then removes the group from the mission. The dictionary indexer throws for an
        /// unknown name; the only caller passes keys read from that dictionary.
        /// </summary>
        void deleteSpawnedMissionItemGroup(string migdRefName)
        {
            var migd = mission.missionItemGroups[migdRefName];
            
            for (int i = 0; i < migd.createdShips.Count; i++)
            {
                if (migd.createdShips[i].createdGameObject != null)
                {
                    migd.createdShips[i].destroy();
                    migd.createdShips[i].erase();
                    GameObject.DestroyImmediate(migd.createdShips[i].createdGameObject);
                }
            }

            migd.createdShips.Clear();
            
            mission.missionItemGroups.Remove(migdRefName);
        }

        /// <summary>
        /// Releases the command's ships while the handle still exists, then destroys the handle and
        /// drops the entry. The indexer throws if the command has no handle; callers check with
        /// ContainsKey first.
        /// </summary>
        void deleteSpawnedItem(DFScriptController.CommandData command)
        {
            destroySpawnedShipStock(command);

            GameObject.DestroyImmediate(spawnedItemGroups[command]);
            spawnedItemGroups.Remove(command);
        }

        /// <summary>
        /// For a spawned command, releases every ship in any mission item group whose object is the
        /// handle itself or a direct child of it. A deeper descendant does not match. Matched ships
        /// are removed from each group's list only after its loop, so the indexes used during the
        /// loop stay valid.
        /// </summary>
        void destroySpawnedShipStock(DFScriptController.CommandData command)
        {
            if (spawnedItemGroups.ContainsKey(command))
            {
                List<JALNERO.Core.GameState.Stock.ShipStock> processedShips =
                    new List<JALNERO.Core.GameState.Stock.ShipStock>();

                foreach (var m in new List<MissionItemGroup>(mission.missionItemGroups.Values))
                {
                    processedShips.Clear();

                    for (int j = 0; j < m.createdShips.Count; j++)
                    {
                        // A ship belongs to this command when its object is the handle or a child
                        // of the handle. If the handle is already destroyed (null under Unity's
                        // comparison), its ships went with it and no ship is released.
                        if (m.createdShips[j].createdGameObject != null && 
                            (spawnedItemGroups[command] != null &&
                             (m.createdShips[j].createdGameObject.transform.parent ==
                             spawnedItemGroups[command].transform ||
                             m.createdShips[j].createdGameObject.transform ==
                             spawnedItemGroups[command].transform)))
                        {
                            m.createdShips[j].destroy();
                            m.createdShips[j].erase();
                            processedShips.Add(m.createdShips[j]);
                        }
                    }

                    for (int i = 0; i < processedShips.Count; i++)
                    {
                        m.createdShips.Remove(processedShips[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Spawns only the "SpawnItemGroupAtPosition" commands, in the order they appear in
        /// missionData.commands.
        /// </summary>
        void spawnAll()
        {
            for (int i = 0; i < missionData.commands.Count; i++)
            {
                DFScriptController.CommandData command = missionData.commands[i];

                if (command.command == "SpawnItemGroupAtPosition")
                {
                    spawnItemGroup(command);
                }
            }
        }

        /// <summary>
        /// Rebuilds a command's group from its current parameters: an existing handle is deleted,
        /// so the spawn below runs on every call. If something is selected, the positioner handle
        /// is then put back on the selected command's stored pose, which may belong to a different
        /// command than the one respawned.
        /// </summary>
        void updateSpawnedItemPositionFromForm(DFScriptController.CommandData command)
        {
            //If the spawn already has an Spawned Object.
            if (spawnedItemGroups.ContainsKey(command))
            {
                deleteSpawnedItem(command);
            }

            //If the spawn needs to have a Spawned Object, spawn it and
            //reposition the handle.
            if (!spawnedItemGroups.ContainsKey(command))
            {
                spawnItemGroup(command);

                if (selectedSpawn != null)
                {
                    positionerHandle.transform.position =
                        CommandParser.paramToVector3(selectedSpawn.parameterData.getValue("position"));
                    positionerHandle.rotationReadout =
                        CommandParser.paramToVector3(selectedSpawn.parameterData.getValue("rotation"));
                    // Storing the placed pose as the last seen pose stops the next Update from
                    // treating this placement as a move and writing it back again.
                    lastHandlePosition = positionerHandle.transform.position;
                    lastHandleRotation = positionerHandle.rotationReadout;
                }
            }
        }

        /// <summary>
        /// Just the basic inputs, focused on a map specifically (like deselecting).
        /// </summary>
        void checkInputs()
        {
            //Update space pointer gizmo.
            JALNERO.Core.ShipSelection.setPointerItems(true);

            // Selection happens when "Select" is released, but not while the 3D editor is dragging
            // or the pointer is over the GUI. A null pointer item is ignored by selectItemGroup.
            if (JALNERO.Core.GBInput.GBInputManager.getUp("Select") && !threeDEditorController.dragInProgress() &&
                !JALNERO.Core.GBInput.GBInputManager.isOverGUI)
            {
                selectItemGroup(JALNERO.Core.ShipSelection.getPointerItem());
            }
        }

        /// <summary>
        /// Finds the nearest UnitPrefabInfo at or above the clicked object, then searches each
        /// spawned handle's descendants for that same object. The last matching command becomes
        /// selectedSpawn. With no match, the earlier selection is kept and the handle is placed on
        /// it again.
        /// </summary>
        void selectItemGroup(GameObject selectedItem)
        {
            if (selectedItem != null)
            {
                // An object with no UnitPrefabInfo above it, such as a wormhole, matches no group.
                UnitPrefabInfo selectedHandle = selectedItem.GetComponentInParent<UnitPrefabInfo>();

                foreach (var v in spawnedItemGroups)
                {
                    UnitPrefabInfo[] unitPrefabInfos = v.Value.GetComponentsInChildren<UnitPrefabInfo>();
                    
                    for (int i = 0; i < unitPrefabInfos.Length; i++)
                    {
                        if (selectedHandle != null && selectedHandle.gameObject == unitPrefabInfos[i].gameObject)
                        {
                            selectedSpawn = v.Key;
                        }
                    }
                }

                if (selectedSpawn != null)
                {
                    MoveHandleToSelectedSpawn();
                }
            }
        }

        /// <summary>
        /// Selects the given command directly, without checking that it has a spawned handle.
        /// </summary>
        void selectItemGroup(DFScriptController.CommandData fromCommand)
        {
            selectedSpawn = fromCommand;
            MoveHandleToSelectedSpawn();
        }

        /// <summary>
        /// Shows the positioner handle, places it from the selected command's parameters, and
        /// records that pose so it is not counted as a move. It then announces the selection to
        /// other editors. selectedSpawn must not be null here.
        /// </summary>
        void MoveHandleToSelectedSpawn()
        {
            positionerHandle.gameObject.SetActive(true);
            positionerHandle.transform.position =
                CommandParser.paramToVector3(selectedSpawn.parameterData.getValue("position"));
            positionerHandle.rotationReadout =
                CommandParser.paramToVector3(selectedSpawn.parameterData.getValue("rotation"));
            lastHandlePosition = positionerHandle.transform.position;
            lastHandleRotation = positionerHandle.rotationReadout;
            Service<EditorEvents>.GetInstance().FireCommandSelectExternal(selectedSpawn);
        }

        /// <summary>
        /// Hides the handle and clears the selection, so Update stops writing poses back.
        /// </summary>
        public void deselectItemGroup()
        {
            positionerHandle.gameObject.SetActive(false);
            selectedSpawn = null;
        }

        /// <summary>
        /// Both position and rotation are compared and stored, so a change is reported only once.
        /// Unity's Vector3 comparison treats very close values as equal, so tiny drift is not
        /// counted as a move.
        /// </summary>
        bool handleHasMoved()
        {
            bool changed = false;

            if (lastHandlePosition != positionerHandle.transform.position)
            {
                lastHandlePosition = positionerHandle.transform.position;
                changed = true;
            }

            if (lastHandleRotation != positionerHandle.rotationReadout)
            {
                lastHandleRotation = positionerHandle.rotationReadout;
                changed = true;
            }

            return changed;
        }
    }
}
