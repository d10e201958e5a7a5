using JALNERO.Editors.Player;
using JALNERO.Editors.Settings;
using JALNERO.Core.Supervisor;
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace JALNERO.Editor.Tests
{
    /// <summary>Tests that point the engine's persistent data path at a folder of their own, or run the scene.</summary>
    [CollectionDefinition("persistent data", DisableParallelization = true)]
    public class PersistentDataCollection { }

    public static class TestFolders
    {
        public static string UsePersistentDataFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "jalnero-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
            return folder;
        }
    }

    /// <summary>
    /// The editor as the player starts it, on a persistent data folder of its own: the settings
    /// service and the game's recovery paths start afresh, as in a new run of the program.
    /// </summary>
    public class EditorRun : IDisposable
    {
        public readonly string folder = TestFolders.UsePersistentDataFolder();
        public string campaigns => Path.Combine(folder, "Custom campaigns");

        public EditorRun()
        {
            Restart();
        }

        /// <summary>A new run of the program: the settings read again and the scene loaded.</summary>
        public void Restart()
        {
            typeof(Service<EditorSettingsService>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Program.Load();
        }

        public void Do(params string[] commands)
        {
            foreach (string command in commands) Program.Execute(command);
        }

        public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>(true);

        public void Dispose()
        {
            FrameLoop.Clear();
            SupervisorService.recoverToCampaign = SupervisorService.recoverToMission = "";
            Directory.Delete(folder, true);
        }
    }
}
