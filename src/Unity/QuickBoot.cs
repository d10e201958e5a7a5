/*
 * Boots the core systems and starts a quick-test match on Awake, unless a MissionDataHolder in the
 * scene is set to run its mission.
 */
using JALNERO.Core;
using JALNERO.Core.Supervisor;
using JALNERO.Editors.Unity.Mission;
using DF.Sys;
using UnityEngine;

namespace JALNERO.Editors.Unity
{
    public class QuickBoot : MonoBehaviour
    {
        //Make sure the systems are present and the init functions are called.
        void Awake()
        {
            MissionDataHolder missionDataHolder = GameObject.FindObjectOfType<MissionDataHolder>();
            // Boots whenever not playing; in play mode, it boots only when there is no holder or
            // the holder's runMission is false.
            if (!Application.isPlaying || 
                Application.isPlaying && (missionDataHolder == null || 
                                          missionDataHolder != null && !missionDataHolder.runMission))
            {
                Service<SystemService>.GetInstance().boot();
                Service<SupervisorService>.GetInstance().matchInit(GameType.QUICKTEST, null, null);
            }
        }
    }
}
