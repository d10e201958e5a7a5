using System;
using System.IO;
using Xunit;

namespace JALNERO.Editor.Tests
{
    /// <summary>Tests that point the engine's persistent data path at a folder of their own.</summary>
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
}
