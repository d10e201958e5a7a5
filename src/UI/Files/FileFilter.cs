using System.Collections.Generic;
using System.Linq;

namespace JALNERO.Editors.UI.Files
{
    /// <summary>
    /// The file box's filter, as its callers write it: "*.json", "png,jpg", "playable" (one or
    /// more extensions, with or without "*."), "*" or "*.*" for any file, "" for folders only.
    /// </summary>
    public class FileFilter
    {
        private readonly List<string> extensions = new List<string>();
        private readonly bool anyFile;

        public FileFilter(string filter)
        {
            foreach (string part in (filter ?? "").Split(',', ';', '|', ' '))
            {
                string trimmed = part.Trim();
                string extension = trimmed.TrimStart('*').TrimStart('.').ToLowerInvariant();
                if (trimmed == "*" || trimmed == "*.*")
                {
                    anyFile = true;
                }
                else if (extension != "")
                {
                    extensions.Add(extension);
                }
            }
        }

        public bool foldersOnly => !anyFile && extensions.Count == 0;

        /// <summary>
        /// The extension a saved name gets when it has none of the filter's: the filter's only one.
        /// </summary>
        public string saveExtension => !anyFile && extensions.Count == 1 ? extensions[0] : null;

        public bool accepts(string fileName)
        {
            string name = fileName.ToLowerInvariant();
            return anyFile || extensions.Any(extension => name.EndsWith("." + extension));
        }
    }
}
