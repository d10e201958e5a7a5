using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace JALNERO.Core.Data
{
    /// <summary>
    /// A campaign as a folder: main.campaign holds its CampaignData, and beside it lie the star
    /// map, the faction data, the tech tree folder, the mission folder and the asset bundle. A
    /// part that is missing or unreadable is null (or empty, for the folders).
    /// </summary>
    public class CampaignPackage
    {
        public const string campaignDataFileName = "main.campaign";
        public const string starmapFileName = "starmap.json";
        public const string factionDataFileName = "factions.json";
        public const string techTreeFolderName = "techtrees";
        public const string missionFolderName = "missions";
        public const string assetFileName = "assets";
        /// <summary>The name (without extension) of the campaign's image in the asset bundle.</summary>
        public const string campaignImageName = "campaignImage";

        public string path;
        public string campaignDataPath;
        public string starmapPath;
        public string factionDataPath;
        public string techTreePath;
        public string missionPath;
        public string assetPath;

        public CampaignData campaignData;
        public StarmapData starmapData;
        public FactionData factionData;
        /// <summary>The missions by refName, their path in the package with '/' separators (e.g. "missions/a.json").</summary>
        public Dictionary<string, MissionData> missionData = new Dictionary<string, MissionData>();
        /// <summary>The tech trees of the tech tree folder, in their order.</summary>
        public List<TechTreeData> techTreeData = new List<TechTreeData>();
        /// <summary>Null until loadAssets finds the bundle.</summary>
        public AssetBundle assetBundle;

        /// <param name="create">true to make the folder first, with every part it lacks but the asset bundle, which is built outside the editor</param>
        public CampaignPackage(string path, bool create)
        {
            this.path = path;
            campaignDataPath = Path.Combine(path, campaignDataFileName);
            starmapPath = Path.Combine(path, starmapFileName);
            factionDataPath = Path.Combine(path, factionDataFileName);
            techTreePath = Path.Combine(path, techTreeFolderName);
            missionPath = Path.Combine(path, missionFolderName);
            assetPath = Path.Combine(path, assetFileName);
            if (create)
            {
                createParts();
            }
            campaignData = loadFirst<CampaignData>(campaignDataPath);
            starmapData = loadFirst<StarmapData>(starmapPath);
            factionData = loadFirst<FactionData>(factionDataPath);
            refreshMissions();
            refreshTechTrees();
        }

        /// <summary>Reads the mission folder again, its subfolders included.</summary>
        public void refreshMissions()
        {
            missionData.Clear();
            if (!Directory.Exists(missionPath))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(missionPath, "*." + MissionData.extension, SearchOption.AllDirectories).OrderBy(f => f))
            {
                MissionData mission = loadFirst<MissionData>(file);
                if (mission != null)
                {
                    mission.refName = Path.GetRelativePath(path, file).Replace("\\", "/");
                    missionData[mission.refName] = mission;
                }
            }
        }

        /// <summary>The mission with this refName, or null.</summary>
        public MissionData findMission(string refName)
        {
            MissionData mission;
            return refName != null && missionData.TryGetValue(refName, out mission) ? mission : null;
        }

        /// <summary>Writes an empty faction data file, replacing any there.</summary>
        public void createFactionDataFile()
        {
            factionData = new FactionData();
            File.WriteAllText(factionDataPath, factionData.getJSONObject(false).ToString());
        }

        /// <summary>What stops the package from being uploaded; empty when nothing does.</summary>
        public List<string> validate()
        {
            List<string> messages = new List<string>();
            if (campaignData == null)
            {
                messages.Add("The campaign data (" + campaignDataFileName + ") is missing.");
            }
            else if (string.IsNullOrEmpty(campaignData.displayName))
            {
                messages.Add("The campaign has no name.");
            }
            if (starmapData == null)
            {
                messages.Add("The star map (" + starmapFileName + ") is missing.");
            }
            if (factionData == null)
            {
                messages.Add("The faction data (" + factionDataFileName + ") is missing.");
            }
            if (!Directory.Exists(missionPath))
            {
                messages.Add("The mission folder (" + missionFolderName + ") is missing.");
            }
            if (!Directory.Exists(techTreePath))
            {
                messages.Add("The tech tree folder (" + techTreeFolderName + ") is missing.");
            }
            if (!File.Exists(assetPath))
            {
                messages.Add("The asset bundle (" + assetFileName + ") is missing.");
            }
            return messages;
        }

        /// <summary>Loads the asset bundle, if the package has one, after unloading any loaded before.</summary>
        public void loadAssets()
        {
            unloadAssets();
            if (File.Exists(assetPath))
            {
                assetBundle = AssetBundle.LoadFromFile(assetPath);
            }
        }

        /// <summary>Does nothing when no bundle is loaded.</summary>
        public void unloadAssets()
        {
            if (assetBundle != null)
            {
                assetBundle.Unload(true);
                assetBundle = null;
            }
        }

        /// <summary>The image named campaignImage (any extension, any folder) in the loaded asset bundle, or null.</summary>
        public Sprite getCampaignImage()
        {
            if (assetBundle == null)
            {
                return null;
            }
            string name = assetBundle.GetAllAssetNames()
                .FirstOrDefault(n => string.Equals(Path.GetFileNameWithoutExtension(n), campaignImageName, StringComparison.OrdinalIgnoreCase));
            return name == null ? null : assetBundle.LoadAsset<Sprite>(name);
        }

        private void refreshTechTrees()
        {
            techTreeData.Clear();
            if (!Directory.Exists(techTreePath))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(techTreePath, "*." + GameData.extension).OrderBy(f => f))
            {
                TechTreeData techTree = loadFirst<TechTreeData>(file);
                if (techTree != null)
                {
                    techTreeData.Add(techTree);
                }
            }
            techTreeData = techTreeData.OrderBy(t => t.order).ToList();
        }

        /// <summary>Leaves the parts already there as they are.</summary>
        private void createParts()
        {
            Directory.CreateDirectory(path);
            Directory.CreateDirectory(missionPath);
            Directory.CreateDirectory(techTreePath);
            if (!File.Exists(campaignDataPath))
            {
                CampaignData newCampaign = new CampaignData();
                newCampaign.displayName = Path.GetFileName(Path.TrimEndingDirectorySeparator(path));
                File.WriteAllText(campaignDataPath, newCampaign.getJSONObject(false).ToString());
            }
            if (!File.Exists(starmapPath))
            {
                File.WriteAllText(starmapPath, new StarmapData().getJSONObject(false).ToString());
            }
            if (!File.Exists(factionDataPath))
            {
                createFactionDataFile();
            }
        }

        /// <summary>The first entry of the file, or null when the file is missing, holds none or cannot be read.</summary>
        private T loadFirst<T>(string file) where T : GameData, new()
        {
            if (!File.Exists(file))
            {
                return null;
            }
            try
            {
                List<Defective.JSON.JSONObject> entries = GameData.load<T>(new FileInfo(file));
                if (entries.Count == 0)
                {
                    return null;
                }
                T item = new T();
                item.parse(entries[0]);
                item.setCampaignPackage(this);
                return item;
            }
            catch (Exception e)
            {
                Debug.LogError("Cannot read " + file + ": " + e.Message);
                return null;
            }
        }
    }
}
