using System.Collections.Generic;
using JALNERO.Core.Attributes;
using JALNERO.Core.Common.DropAwards;
using JALNERO.Core.Data.DFEditor;
using JALNERO.Core.Data.DFScript;
using JALNERO.Core.Data.GameState.StateData;
using UnityEngine;

namespace JALNERO.Core.Data
{
    /// <summary>
    /// A mission: its script (from DFScriptController), the details shown to the player, the ships
    /// it generates, its rewards and timers, and the settings of a test run from the editor.
    /// </summary>
    public class MissionData : DFScriptController
    {
        public const string commandPoolNamespace = "JALNERO.Core.DFScript.Missions.Commands";
        public const string conditionsPoolNamespace = "JALNERO.Core.DFScript.Missions.Conditions";
        /// <summary>The type name format of the mission commands; {0} takes the command class name.</summary>
        public static readonly string commandPool = pool(commandPoolNamespace, "");

        public string description = "";
        public string teaser = "";
        public string authorName = "";
        public string authorEmail = "";
        public bool showMissionReport;
        public string missionCompleteTextHeadline = "";
        public string missionCompleteTextDescription = "";
        public int threatReduction;
        public bool wormholeExitAvailable;
        public bool allowExcessShips;
        public PopulateMode populateMode;
        /// <summary>refName of the star system the mission takes place in; "" for none.</summary>
        public string starSystem = "";

        public bool generateShipsActive;
        public bool generateShipsOnlyIfVisible;
        /// <summary>The ships the mission keeps sending in.</summary>
        public ItemGroupData generateShipsFleet = new ItemGroupData();
        public int generateShipsFleetFactionId;
        public int generateShipsTurns;
        public int generateShipsTurnsRandomise;
        public float generateShipsScale = 1f;

        public bool showMissionStartCaption;
        public bool showMissionNameCaption;
        public bool showMissionDescriptionCaption;
        public bool useStartCameraPosition;
        public Vector3 startCameraPosition;
        public Vector3 startCameraRotation;
        public float startCameraDistance;

        /// <summary>Groups shown in the mission's preview, owned by itemGroupsFactionInPreview.</summary>
        public List<ItemGroupData> itemGroupsInPreview = new List<ItemGroupData>();
        public int itemGroupsFactionInPreview;
        public TechFactionData techInPreview = new TechFactionData();

        public LaunchOverridesData testOverrides = new LaunchOverridesData();
        public List<MissionRewardData> rewards = new List<MissionRewardData>();
        public List<MissionTimerData> missionTimers = new List<MissionTimerData>();

        /// <summary>How the mission's star system is populated when the mission starts; the order is the editor's drop-down order.</summary>
        public enum PopulateMode
        {
            /// <summary>The system keeps its own ships.</summary>
            Normal,
            /// <summary>The player defends the system: its own ships are removed.</summary>
            Defend,
            /// <summary>The player attacks the system: its own ships are removed.</summary>
            Assault
        }

        public override string getCommandPoolNamespace()
        {
            return commandPoolNamespace;
        }

        protected override string getConditionsPoolNamespace()
        {
            return conditionsPoolNamespace;
        }

        /// <summary>A countdown; its events start commands when it runs out.</summary>
        public class MissionTimerData : DFScriptItemBase
        {
            [ExposeInEditor, EditorFieldName]
            public float seconds;
            [ExposeInEditor, EditorEventList]
            public List<Output> onComplete = new List<Output>();
        }

        /// <summary>What the player gets for the mission, optionally shown beforehand and tied to one objective.</summary>
        public class MissionRewardData : GameData
        {
            public AwardFactory.AwardType rewardType;
            /// <summary>prefabName of the turret, hull or module unlocked.</summary>
            public string rewardPrefabName = "";
            /// <summary>The amount of resources, research or protomatter.</summary>
            public int value;
            public bool showRewardBefore;
            /// <summary>refName of the objective that earns the reward; "" for the mission itself.</summary>
            public string objectiveLink = "";
            /// <summary>The ship given by a ship award.</summary>
            public ShipPresetData shipPresetData = new ShipPresetData();
        }
    }
}
