/*
 * Checks the launcher screen against campaign folders on disk. A test writes or damages a campaign
 * package directly, opens it through the load box, then reads the status icons and buttons the
 * launcher shows. Each test gets its own run, and open() is the shared load-box sequence. Restart
 * is used where a test needs the remembered campaign to survive a new start of the editor.
 */
using JALNERO.Core.Data;
using JALNERO.Editors.Settings;
using JALNERO.Editors.UI.Launcher;
using System.IO;
using Xunit;

namespace JALNERO.Editor.Tests
{
    [Collection("persistent data")]
    public class LauncherTests : System.IDisposable
    {
        /// <summary>
        /// Created per test instance and disposed after it. Packages are laid out under
        /// run.campaigns, where the load box finds them by folder name.
        /// </summary>
        private readonly EditorRun run = new EditorRun();
        private EditorLauncherManager launcher => EditorRun.Find<EditorLauncherManager>();

        public void Dispose() => run.Dispose();

        private void open(string name)
        {
            // Enters the folder name in the load box and confirms, as a user would when opening an
            // existing campaign.
            run.Do("call FileManager loadHandler", "set LoadBoxController.fileNameField " + name, "call LoadBoxController confirm");
        }

        [Fact]
        public void NewCampaignIsMadeOnDiskAndRemembered()
        {
            run.Do("call FileManager newHandler", "set LoadBoxController.fileNameField First", "call LoadBoxController confirm");

            // Naming a new campaign creates its folder with a main file, a starmap, a factions
            // file and a missions folder, and stores the folder as the last campaign path.
            string folder = Path.Combine(run.campaigns, "First");
            Assert.True(File.Exists(Path.Combine(folder, "main.campaign")));
            Assert.True(File.Exists(Path.Combine(folder, "starmap.json")));
            Assert.True(File.Exists(Path.Combine(folder, "factions.json")));
            Assert.True(Directory.Exists(Path.Combine(folder, "missions")));
            Assert.Equal("First", launcher.campaignName.text);
            Assert.Equal(folder, new EditorSettingsService().editorSettings.lastCampaignPath);
        }

        [Fact]
        public void OpenedCampaignShowsEachPartsStatus()
        {
            // Lays out a campaign folder the launcher can open. Deleting the starmap then leaves
            // the other parts in place.
            CampaignPackage package = new CampaignPackage(Path.Combine(run.campaigns, "Second"), true);
            File.Delete(package.starmapPath);

            open("Second");

            // Each part gets its own indicator: starmap fail for the deleted file, missions empty
            // for the new folder, and assets fail since no bundle was written. Upload stays usable
            // despite these.
            Assert.True(launcher.campaignPass.activeSelf);
            Assert.True(launcher.starmapFail.activeSelf);
            Assert.False(launcher.starmapPass.activeSelf);
            Assert.True(launcher.missionsEmpty.activeSelf);
            Assert.True(launcher.assetsFail.activeSelf);
            Assert.True(launcher.uploadButton.interactable);
        }

        [Fact]
        public void RecentCampaignIsOfferedAfterARestartAndReopened()
        {
            new CampaignPackage(Path.Combine(run.campaigns, "Third"), true);
            open("Third");

            // After the restart no campaign is open, but the last one is offered by name.
            run.Restart();
            Assert.True(launcher.noCampaignPanel.activeSelf);
            Assert.Equal("Third", launcher.recentCampaignName.text);

            // The mission editor tests pass true and get the last mission back. Here only the
            // reloaded campaign is checked.
            run.Do("call launcher loadRecentCampaign false");
            Assert.Equal("Third", launcher.campaignPackage.campaignData.displayName);
        }

        [Fact]
        public void MissingFactionFileIsCreated()
        {
            CampaignPackage package = new CampaignPackage(Path.Combine(run.campaigns, "Fourth"), true);
            File.Delete(package.factionDataPath);
            open("Fourth");
            Assert.True(launcher.factionsFail.activeSelf);

            // The launcher writes a new factions file, which then shows as empty rather than
            // failed.
            run.Do("call launcher createFactionDataFile");

            Assert.True(File.Exists(package.factionDataPath));
            Assert.True(launcher.factionsEmpty.activeSelf);
        }

        [Fact]
        public void FactionErrorsBlockEditingUntilMended()
        {
            CampaignPackage package = new CampaignPackage(Path.Combine(run.campaigns, "Fifth"), true);
            FactionData factions = new FactionData();
            // Two active factions both marked Player give an error that disables the edit button
            // and shows the warning icon.
            factions.factions.Add(new Faction(0) { active = true, uniqueType = FactionUniqueType.Player });
            factions.factions.Add(new Faction(1) { active = true, uniqueType = FactionUniqueType.Player });
            File.WriteAllText(package.factionDataPath, factions.getJSONObject(false).ToString());
            open("Fifth");

            Assert.False(launcher.campaignEditButton.interactable);
            Assert.True(launcher.factionsPassWarningIcon.gameObject.activeSelf);

            // Making the second faction inactive and opening the campaign again rereads the file
            // and clears both.
            factions.factions[1].active = false;
            File.WriteAllText(package.factionDataPath, factions.getJSONObject(false).ToString());
            open("Fifth");

            Assert.True(launcher.campaignEditButton.interactable);
            Assert.False(launcher.factionsPassWarningIcon.gameObject.activeSelf);
        }
    }
}
