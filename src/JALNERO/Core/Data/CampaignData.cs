using System;
using System.Collections.Generic;
using JALNERO.Core.Data.DFScript;
using JALNERO.Core.Data.GameState.StateData;
using JALNERO.Core.GameState;

namespace JALNERO.Core.Data
{
    /// <summary>
    /// A campaign (main.campaign of its package): its script (from DFScriptController), its details
    /// and how a new game of it starts.
    /// </summary>
    public class CampaignData : DFScriptController
    {
        public const string commandPoolNamespace = "JALNERO.Core.DFScript.Campaigns.Commands";
        public const string conditionsPoolNamespace = "JALNERO.Core.DFScript.Campaigns.Conditions";

        public string campaignId = "";
        public string campaignDescription = "";
        public string campaignAuthorName = "";
        public string campaignAuthorEmail = "";
        /// <summary>The id of the uploaded mod; -1 when the campaign was never uploaded.</summary>
        public int modIoId = -1;
        public bool hideInBuilds;

        public int playerStartingValue;
        public GameOptions.StartLocation startLocation;
        public string startLocationSystem = "";
        /// <summary>refName of the system the starting fleet arrives from.</summary>
        public string startingFleetArrivedFrom = "";
        public List<ShipPresetData> startingFleet = new List<ShipPresetData>();
        public List<TechFactionData> startingTech = new List<TechFactionData>();
        public bool startInTacticalMode;
        public bool populateRandomMissions = true;
        public bool populateEnemies = true;

        public bool threatMeter;
        public bool threatMeterHidden;
        public int maxThreat;
        public bool lootDropHulls;
        public bool lootDropTurrets;
        public bool lootDropModules;
        public bool lootDropResources;

        /// <summary>Set for a test run started from the editor, which the game then returns to; not saved.</summary>
        [NonSerialized]
        public bool runningFromEditor;

        public override string getCommandPoolNamespace()
        {
            return commandPoolNamespace;
        }

        protected override string getConditionsPoolNamespace()
        {
            return conditionsPoolNamespace;
        }

        public void setRunningFromEditor(bool runningFromEditor)
        {
            this.runningFromEditor = runningFromEditor;
        }
    }
}
