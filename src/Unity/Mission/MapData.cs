/*
 * Holds the star system, mission and campaign chosen for the map. Setting any of these three
 * writes a plain string id for it into the scene's MissionDataHolder: the refName for star system
 * and mission data, the campaignId for campaigns, and an empty string when set to null. The holder
 * is found once by scene search and cached, so a MissionDataHolder must exist in the scene before
 * those setters run. The mission and location properties only store their values and write nothing
 * to the holder.
 */
using System;
using System.Collections.Generic;
using JALNERO.Core;
using JALNERO.Core.Data;
using JALNERO.Core.DFScript.Missions;
using JALNERO.Core.GameState;
using JALNERO.Core.Starmap;
using UnityEngine;
using Object = UnityEngine.Object;

namespace JALNERO.Editors.Unity.Mission
{
    /// <summary>
    /// Used to keep references to MissionData. This does not do anything with the specifics of the Map beyond that.
    /// </summary>
    [ExecuteInEditMode]
    public class MapData : MonoBehaviour
    {
        private StarmapData.StarSystemData _starSystemData;
        private MissionData _missionData;
        private CampaignData _campaignData;

        private JALNERO.Core.DFScript.Missions.Mission _mission;
        private StarSystem _location;

        public State state;

        public List<GameObject> spawnedWormholes;
        public GameObject mapHub;

        //All game objects spawned.
        public List<GameObject> spawnedMapObjects;

        /// <summary>
        /// Cached result of the scene search; while it is null, every access searches the scene
        /// again.
        /// </summary>
        private MissionDataHolder missionDataHolder;

        /// <summary>
        /// Searches the scene only while the cache is empty, and logs an error if there is no
        /// holder. In that case it returns null.
        /// </summary>
        private MissionDataHolder getMissionDataHolder()
        {
            if(missionDataHolder == null)
            {
                missionDataHolder = UnityEngine.Object.FindObjectOfType<MissionDataHolder>();
                if(missionDataHolder == null)
                {
                    Debug.LogError("MissionDataHolder component not found. Please add one to the scene.");
                }
            }

            return missionDataHolder;
        }

        /// <summary>
        /// The holder keeps only the refName string, not the StarSystemData object, so a null value
        /// is stored as "".
        /// </summary>
        public StarmapData.StarSystemData starSystemData
        {
            get { return _starSystemData; }
            set
            {
                _starSystemData = value;
                if (value != null)
                {
                    getMissionDataHolder().starSystemData = value.refName;
                }
                else
                {
                    getMissionDataHolder().starSystemData = "";
                }
            }
        }

        public MissionData missionData
        {
            get { return _missionData; }
            set 
            { 
                _missionData = value;
                if (value != null)
                {
                    getMissionDataHolder().missionData = value.refName;
                }
                else
                {
                    getMissionDataHolder().missionData = "";
                }
            }
        }

        /// <summary>
        /// Campaigns are stored in the holder by campaignId instead of a refName.
        /// </summary>
        public CampaignData campaignData
        {
            get { return _campaignData; }
            set 
            {
                _campaignData = value;
                if (value != null)
                {
                    getMissionDataHolder().campaignData = value.campaignId;
                }
                else
                {
                    getMissionDataHolder().campaignData = "";
                }
            }
        }


        /// <summary>
        /// Plain backing property: unlike the data setters above, it does not update the
        /// MissionDataHolder.
        /// </summary>
        public JALNERO.Core.DFScript.Missions.Mission mission
        {
            get { return _mission; }
            set { _mission = value; }
        }

        public StarSystem location
        {
            get { return _location; }
            set { _location = value; }
        }
    }
}
