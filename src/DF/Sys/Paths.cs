using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace DF.Sys
{
    /// <summary>
    /// The folders of custom content, under the persistent data path, by the label the file box
    /// shows for them. The folders may not exist yet: callers create them.
    /// </summary>
    public class Paths
    {
        /// <param name="isEditor">whether the editor asks; the editor and the game share these folders</param>
        public Dictionary<string, string> getCampaignPaths(bool isEditor = false)
        {
            return folder("Custom campaigns");
        }

        /// <param name="isEditor">whether the editor asks; the editor and the game share these folders</param>
        public Dictionary<string, string> getMissionPaths(bool isEditor = false)
        {
            return folder("Custom missions");
        }

        private static Dictionary<string, string> folder(string label)
        {
            return new Dictionary<string, string> { { label, Path.Combine(Application.persistentDataPath, label) } };
        }
    }
}
