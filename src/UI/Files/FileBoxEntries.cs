using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JALNERO.UI;
using UnityEngine;

namespace JALNERO.Editors.UI.Files
{
    /// <summary>
    /// The rows of the file box, made from its row template: the shortcut folders, the parent
    /// folder, the folders and the files of a folder under the filter, or the entries of an
    /// asset bundle under the filter; sorted by name.
    /// </summary>
    public class FileBoxEntries
    {
        private readonly LoadBoxController loadBox;
        private readonly FileListItem template;
        private readonly List<FileListItem> items = new List<FileListItem>();

        public FileBoxEntries(LoadBoxController loadBox, FileListItem template)
        {
            this.loadBox = loadBox;
            this.template = template;
        }

        /// <returns>the caption of the place shown</returns>
        public string showFolder(string path, FileFilter filter, Dictionary<string, string> shortcuts)
        {
            clear();
            foreach (string label in shortcuts.Keys)
            {
                add(FileListItem.Kind.Shortcut, label, "[" + label + "]");
            }
            if (Directory.GetParent(path) != null)
            {
                add(FileListItem.Kind.Up, "..", "..");
            }
            foreach (string name in sorted(Directory.GetDirectories(path).Select(Path.GetFileName)))
            {
                add(FileListItem.Kind.Folder, name, name + "/");
            }
            if (!filter.foldersOnly)
            {
                foreach (string name in sorted(Directory.GetFiles(path).Select(Path.GetFileName)).Where(filter.accepts))
                {
                    add(FileListItem.Kind.File, name, name);
                }
            }
            return path;
        }

        /// <returns>the caption of the place shown</returns>
        public string showBundle(AssetBundle assetBundle, FileFilter filter)
        {
            clear();
            if (assetBundle == null)
            {
                return "(no asset bundle)";
            }
            foreach (string name in sorted(assetBundle.GetAllAssetNames()).Where(filter.accepts))
            {
                add(FileListItem.Kind.File, name, name);
            }
            return "[" + assetBundle.name + "]";
        }

        /// <summary>
        /// Whether a folder or file of that name is listed.
        /// </summary>
        public bool lists(string name)
        {
            return items.Any(item => item.entryName == name && (item.kind == FileListItem.Kind.Folder || item.kind == FileListItem.Kind.File));
        }

        private void clear()
        {
            foreach (FileListItem item in items)
            {
                UnityEngine.Object.Destroy(item.gameObject);
            }
            items.Clear();
        }

        private void add(FileListItem.Kind kind, string name, string caption)
        {
            FileListItem item = UIController.createFromTemplate<FileListItem>(template.gameObject);
            item.init(loadBox, kind, name, caption);
            items.Add(item);
        }

        private static IEnumerable<string> sorted(IEnumerable<string> names)
        {
            return names.OrderBy(name => name, StringComparer.OrdinalIgnoreCase).ThenBy(name => name, StringComparer.Ordinal);
        }
    }
}
