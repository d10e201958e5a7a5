using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DFUIUtils;
using JALNERO.UI;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Files
{
    /// <summary>
    /// The editor's file box. It lists the shortcut folders and a folder's entries under the
    /// filter (its folders, then its matching files; folders only for the filter ""), or the
    /// matching entries of an asset bundle. The user picks or names an entry; confirm hands the
    /// result to the requester as the mode asks, then the box closes. A refused pick leaves the
    /// box open with a message.
    /// </summary>
    public class LoadBoxController : MonoBehaviour
    {
        /// <summary>
        /// Open: a file, a folder (filter "") or an asset bundle entry. OpenFileForEach: as Open,
        /// for each of the picked files. Save: a path to write, which may be an existing file.
        /// SaveAs: a path to create, which must not exist.
        /// </summary>
        public enum FileboxMode { Open, OpenFileForEach, Save, SaveAs }

        public Text titleLabel;
        public Text pathLabel;
        public InputField fileNameField;
        public Text messageLabel;
        public FileListItem itemTemplate;

        public string currentPath { get; private set; }
        public FileboxMode mode { get; private set; }

        private IFileRequester requester;
        private FileFilter filter;
        private bool useAssetBundle;
        private AssetBundle assetBundle;
        private Dictionary<string, string> shortcuts;
        private FileBoxEntries entries;

        /// <param name="startPath">the folder shown first (its nearest existing parent if it is
        /// missing); "" for the persistent data folder</param>
        /// <param name="shortcuts">folders offered by label</param>
        public void init(string title, string startPath, IFileRequester requester, string filter, Dictionary<string, string> shortcuts = null,
            FileboxMode mode = FileboxMode.Open, bool useAssetBundle = false, AssetBundle assetBundle = null)
        {
            gameObject.SetActive(true);
            ensureControls();
            this.requester = requester;
            this.filter = new FileFilter(filter);
            this.mode = mode;
            this.useAssetBundle = useAssetBundle;
            this.assetBundle = assetBundle;
            this.shortcuts = shortcuts ?? new Dictionary<string, string>();
            titleLabel.text = title;
            fileNameField.text = "";
            messageLabel.text = "";
            if (useAssetBundle)
            {
                currentPath = null;
                pathLabel.text = entries.showBundle(assetBundle, this.filter);
            }
            else
            {
                openFolder(existingFolder(startPath));
            }
        }

        /// <summary>
        /// The folder, or its nearest existing parent; the persistent data folder for "" or none.
        /// </summary>
        private static string existingFolder(string path)
        {
            DirectoryInfo folder = string.IsNullOrEmpty(path) ? null : new DirectoryInfo(path);
            while (folder != null && !folder.Exists)
            {
                folder = folder.Parent;
            }
            return folder == null ? Application.persistentDataPath : folder.FullName;
        }

        public void openFolder(string path)
        {
            if (!Directory.Exists(path))
            {
                messageLabel.text = "No folder " + path;
                return;
            }
            currentPath = Path.GetFullPath(path);
            if (mode == FileboxMode.Open || mode == FileboxMode.OpenFileForEach)
            {
                fileNameField.text = "";
            }
            messageLabel.text = "";
            pathLabel.text = entries.showFolder(currentPath, filter, shortcuts);
        }

        public void goUp()
        {
            DirectoryInfo parent = currentPath == null ? null : Directory.GetParent(currentPath);
            if (parent != null)
            {
                openFolder(parent.FullName);
            }
        }

        public void openShortcut(string label)
        {
            if (shortcuts.ContainsKey(label))
            {
                openFolder(shortcuts[label]);
            }
        }

        /// <summary>
        /// A row was clicked: a shortcut or folder opens (a folder is first picked when the box
        /// picks folders), a file is picked, and a picked file clicked again is confirmed.
        /// </summary>
        public void itemClicked(FileListItem item)
        {
            bool picked = pickedNames().Contains(item.entryName);
            switch (item.kind)
            {
                case FileListItem.Kind.Shortcut:
                    openShortcut(item.entryName);
                    break;
                case FileListItem.Kind.Up:
                    goUp();
                    break;
                case FileListItem.Kind.Folder:
                    if (filter.foldersOnly && mode == FileboxMode.Open && !picked)
                    {
                        select(item.entryName);
                    }
                    else
                    {
                        openFolder(Path.Combine(currentPath, item.entryName));
                    }
                    break;
                default:
                    if (mode == FileboxMode.Open && picked)
                    {
                        confirm();
                    }
                    else
                    {
                        select(item.entryName);
                    }
                    break;
            }
        }

        /// <summary>
        /// Picks a listed folder or file by name, into the name field; in OpenFileForEach mode a
        /// name already picked is dropped instead.
        /// </summary>
        public void select(string name)
        {
            if (!entries.lists(name))
            {
                messageLabel.text = "No entry " + name;
                return;
            }
            if (mode == FileboxMode.OpenFileForEach)
            {
                List<string> names = pickedNames();
                if (!names.Remove(name))
                {
                    names.Add(name);
                }
                fileNameField.text = string.Join(", ", names);
            }
            else
            {
                fileNameField.text = name;
            }
        }

        public void confirm()
        {
            List<string> names = pickedNames();
            if (mode == FileboxMode.Save || mode == FileboxMode.SaveAs)
            {
                confirmSave(names.FirstOrDefault() ?? "");
            }
            else if (useAssetBundle)
            {
                confirmEach(names, name => assetBundle != null && assetBundle.Contains(name) && filter.accepts(name),
                    name => requester.receiveLoadedFile(new AssetBundleFileInfo(assetBundle, name)));
            }
            else if (filter.foldersOnly)
            {
                confirmFolder(names.FirstOrDefault() ?? "");
            }
            else
            {
                confirmEach(names, name => File.Exists(Path.Combine(currentPath, name)) && filter.accepts(name),
                    name => requester.receiveLoadedFile(new FileInfo(Path.Combine(currentPath, name))));
            }
        }

        public void cancel()
        {
            gameObject.SetActive(false);
        }

        private void confirmSave(string name)
        {
            if (name == "")
            {
                messageLabel.text = "Enter a name";
                return;
            }
            string path = Path.Combine(currentPath, name);
            if (filter.saveExtension != null && !filter.accepts(name))
            {
                path += "." + filter.saveExtension;
            }
            if (mode == FileboxMode.SaveAs && (File.Exists(path) || Directory.Exists(path)))
            {
                messageLabel.text = Path.GetFileName(path) + " already exists";
                return;
            }
            cancel();
            requester.receiveSaveFilename(path);
        }

        /// <summary>
        /// No name gives the folder shown.
        /// </summary>
        private void confirmFolder(string name)
        {
            string path = name == "" ? currentPath : Path.Combine(currentPath, name);
            if (!Directory.Exists(path))
            {
                messageLabel.text = "No folder " + name;
                return;
            }
            cancel();
            requester.receiveLoadedFile(new DirectoryInfo(path));
        }

        private void confirmEach(List<string> names, Func<string, bool> valid, Action<string> send)
        {
            string invalid = names.FirstOrDefault(name => !valid(name));
            if (names.Count == 0 || invalid != null)
            {
                messageLabel.text = names.Count == 0 ? "Pick a file" : "Cannot open " + invalid;
                return;
            }
            cancel();
            foreach (string name in names)
            {
                send(name);
            }
        }

        /// <summary>
        /// The names in the name field: several, comma-separated, in OpenFileForEach mode.
        /// </summary>
        private List<string> pickedNames()
        {
            string text = fileNameField.text.Trim();
            List<string> names = mode == FileboxMode.OpenFileForEach ? text.Split(',').Select(name => name.Trim()).ToList() : new List<string> { text };
            return names.Where(name => name != "").ToList();
        }

        /// <summary>
        /// The controls a scene did not give are made here.
        /// </summary>
        private void ensureControls()
        {
            titleLabel = UIFactory.ensure(titleLabel, transform, "Title");
            pathLabel = UIFactory.ensure(pathLabel, transform, "Path");
            if (itemTemplate == null)
            {
                itemTemplate = UIFactory.child<FileListItem>(UIFactory.node(transform, "Entries"), "Entry");
            }
            itemTemplate.gameObject.SetActive(false);
            if (entries == null)
            {
                entries = new FileBoxEntries(this, itemTemplate);
            }
            fileNameField = UIFactory.ensure(fileNameField, transform, "File name");
            messageLabel = UIFactory.ensure(messageLabel, transform, "Message");
        }
    }
}
