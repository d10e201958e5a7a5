/*
 * Writes campaign packages into a temporary folder and reads them back, once whole and once with
 * most parts deleted, checking what loads, what stays null or empty and how many problems validate
 * reports.
 */
using JALNERO.Core.Data;
using JALNERO.Core.GameState;
using System;
using System.IO;
using System.IO.Compression;
using Xunit;

namespace JALNERO.Editor.Tests
{
    public class CampaignPackageTests : IDisposable
    {
        /// <summary>
        /// A Guid in N format is 32 hex digits with no hyphens, so each test instance gets its own
        /// folder; Dispose deletes it with all its contents.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "jalnero-packages-" + Guid.NewGuid().ToString("N"));

        public void Dispose() => Directory.Delete(root, true);

        [Fact]
        public void NewPackageIsLoadedBackWithEveryPart()
        {
            string folder = Path.Combine(root, "First Campaign");
            // true makes a new package on disk, while false below reads an existing one.
            CampaignPackage created = new CampaignPackage(folder, true);
            // A mission, a tech tree and the asset bundle are added to a package after it is made.
            File.WriteAllText(Path.Combine(created.missionPath, "a.json"), new MissionData { displayName = "A" }.getJSONObject(false).ToString());
            File.WriteAllText(Path.Combine(created.techTreePath, "ships.json"), new TechTreeData { displayName = "Ships" }.getJSONObject(false).ToString());
            using (ZipArchive bundle = ZipFile.Open(created.assetPath, ZipArchiveMode.Create))
            {
                // An empty entry at this path is enough for getCampaignImage to return non-null
                // below.
                bundle.CreateEntry("images/campaignImage.png").Open().Dispose();
            }

            CampaignPackage read = new CampaignPackage(folder, false);
            // loadAssets opens the bundle that getCampaignImage reads from.
            read.loadAssets();

            // A new package takes its display name from the folder name and a modIoId of -1.
            Assert.Equal("First Campaign", read.campaignData.displayName);
            Assert.Equal(-1, read.campaignData.modIoId);
            Assert.Empty(read.starmapData.starSystems);
            Assert.Empty(read.factionData.factions);
            Assert.Equal("A", read.findMission("missions/a.json").displayName);
            Assert.Equal("Ships", Assert.Single(read.techTreeData).displayName);
            Assert.NotNull(read.getCampaignImage());
            Assert.Empty(read.validate());
            read.unloadAssets();
        }

        [Fact]
        public void PackageMissingPartsLoadsWithThosePartsAbsent()
        {
            string folder = Path.Combine(root, "Broken");
            CampaignPackage created = new CampaignPackage(folder, true);
            File.Delete(created.campaignDataPath);
            File.Delete(created.starmapPath);
            File.Delete(created.factionDataPath);
            Directory.Delete(created.missionPath);

            CampaignPackage read = new CampaignPackage(folder, false);
            read.loadAssets();
            State state = new State(read);
            // Null starmap data gives an empty star map rather than an error.
            state.starMap.createFromData(read.starmapData);

            Assert.Null(read.campaignData);
            Assert.Null(read.starmapData);
            Assert.Null(read.factionData);
            Assert.Empty(read.missionData);
            Assert.Empty(read.techTreeData);
            Assert.Null(read.assetBundle);
            Assert.Null(read.getCampaignImage());
            // With these parts gone validate reports five problems, where the whole package
            // reported none.
            Assert.Equal(5, read.validate().Count);
            Assert.Empty(state.starMap.starSystems);
            Assert.Null(state.factionStates.localPlayerFaction);
        }
    }
}
