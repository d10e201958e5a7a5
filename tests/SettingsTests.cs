using Defective.JSON;
using JALNERO.Editors.Settings;
using System;
using System.IO;
using Xunit;

namespace JALNERO.Editor.Tests
{
    [Collection("persistent data")]
    public class SettingsTests : IDisposable
    {
        private readonly string folder = TestFolders.UsePersistentDataFolder();

        public void Dispose() => Directory.Delete(folder, true);

        [Fact]
        public void SavedPathsAreReadBackByANewService()
        {
            EditorSettingsService service = new EditorSettingsService();
            service.editorSettings.lastCampaignPath = "/campaigns/First";
            service.editorSettings.lastMissionPath = "/campaigns/First/missions/a.json";
            service.save();

            EditorSettings read = new EditorSettingsService().editorSettings;

            Assert.Equal("/campaigns/First", read.lastCampaignPath);
            Assert.Equal("/campaigns/First/missions/a.json", read.lastMissionPath);
        }

        [Fact]
        public void NoFileGivesEmptyPaths()
        {
            EditorSettings read = new EditorSettingsService().editorSettings;

            Assert.Equal("", read.lastCampaignPath);
            Assert.Equal("", read.lastMissionPath);
        }

        [Fact]
        public void FileIsShapedAsClassNameHoldingAList()
        {
            EditorSettingsService service = new EditorSettingsService();
            service.editorSettings.lastCampaignPath = "c";
            service.save();

            JSONObject json = new JSONObject(File.ReadAllText(Path.Combine(folder, "editorsettings.json")));

            Assert.Single(json.GetField("EditorSettings").list);
            Assert.Equal("c", json.GetField("EditorSettings").list[0].GetField("lastCampaignPath").stringValue);
        }
    }
}
