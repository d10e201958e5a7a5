// Stands in for the game: starting and unloading a match runs the game itself, a host that is not
// rebuilt here. matchInit and jumpMatchInit record what they were asked to start and print the
// campaign data handed to them, and the star map the match is started on, as JSON; the editor then
// goes on. A test run from the editor sets the
// paths the editor reopens when the game hands back to it (the player's "reload"): the campaign
// and mission last edited, as the editor's settings hold them.
using System;
using JALNERO.Core.Data;
using JALNERO.Editors.Settings;

namespace JALNERO.Core.Supervisor
{
    /// <summary>Runs matches of the game, and the game's event hub.</summary>
    public class SupervisorService : Service<SupervisorService>
    {
        public enum GameMode
        {
            TacticalMap,
            Campaign
        }

        /// <summary>The campaign folder the editor reopens when it comes back from a test run; "" for none.</summary>
        public static string recoverToCampaign = "";
        /// <summary>The mission file the mission editor reopens; "" for none.</summary>
        public static string recoverToMission = "";

        public GameEvents events = new GameEvents();

        /// <summary>What the last match was started with.</summary>
        public GameMode startedGameMode { get; private set; }
        public GameType startedGameType { get; private set; }
        public CampaignData startedCampaignData { get; private set; }
        public bool matchRunning { get; private set; }

        /// <param name="missionData">the mission to play (the editor passes null)</param>
        /// <param name="campaignData">the campaign to play, or null for a quick test</param>
        public void matchInit(GameType gameType, MissionData missionData, CampaignData campaignData)
        {
            start(GameMode.TacticalMap, gameType, campaignData, null);
        }

        /// <summary>Starts a match straight away, as a test run from the editor does.</summary>
        /// <param name="missionData">the mission to play (the editor passes null: the campaign data spawns it)</param>
        /// <param name="newGame">true to start afresh rather than from a saved game</param>
        /// <param name="starmapData">another star map than the campaign's (the editor passes the copy it changed for the test run)</param>
        public void jumpMatchInit(GameMode gameMode, GameType gameType, MissionData missionData, bool newGame, StarmapData starmapData, CampaignData campaignData)
        {
            start(gameMode, gameType, campaignData, starmapData);
        }

        public void matchUnload()
        {
            matchRunning = false;
        }

        private void start(GameMode gameMode, GameType gameType, CampaignData campaignData, StarmapData starmapData)
        {
            startedGameMode = gameMode;
            startedGameType = gameType;
            startedCampaignData = campaignData;
            matchRunning = true;
            // A test run from the editor comes back to it, which then reopens the campaign and
            // mission last edited.
            if (campaignData != null && campaignData.runningFromEditor)
            {
                EditorSettings settings = Service<EditorSettingsService>.GetInstance().editorSettings;
                recoverToCampaign = settings.lastCampaignPath;
                recoverToMission = settings.lastMissionPath;
            }
            string json = campaignData == null ? "null" : campaignData.getJSONObject(false).ToString();
            Console.WriteLine("[game] match " + gameMode + " " + gameType + ": " + json);
            // The match plays on the star map handed to it, else on the campaign package's.
            StarmapData starmap = starmapData ?? campaignData?.getCampaignPackage()?.starmapData;
            Console.WriteLine("[game] star map: " + (starmap == null ? "null" : starmap.getJSONObject(false).ToString()));
        }
    }
}
