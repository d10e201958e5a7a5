using UnityEngine;

namespace JALNERO.Editors.Unity.Mission
{
    /// <summary>
    /// A scene's record of the campaign (by campaignId), mission and star system (by refName) it
    /// shows; with runMission the scene starts that mission itself.
    /// </summary>
    public class MissionDataHolder : MonoBehaviour
    {
        public bool runMission;
        public string starSystemData = "";
        public string missionData = "";
        public string campaignData = "";
    }
}
