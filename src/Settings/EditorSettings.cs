/*
 * Two editor settings strings, the last campaign and mission paths, both empty by default.
 */
using JALNERO.Core.Data;

namespace JALNERO.Editors.Settings
{
    public class EditorSettings : GameData
    {
        public string lastCampaignPath = "";
        public string lastMissionPath = "";
    }
}
