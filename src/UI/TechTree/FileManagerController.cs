/*
 * Handles new, load and save for the tech tree editor, and enables the save buttons only while a
 * tree is open. Load and Save As open the shared load box at the campaign package's techTreePath,
 * filtered to GameData's extension, with this component receiving the chosen file or name.
 * loadedFile is the file that plain Save writes to; when none is set, Save falls through to Save
 * As. Start creates the Paths object that loadHandler needs.
 */
using JALNERO.Editors.UI.Files;
using UnityEngine;
using DF.Sys;
using JALNERO.Core.Data;
using System.IO;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.TechTree
{
    public class FileManagerController : MonoBehaviour, IFileRequester
    {
        public TechTreeEditorManager techTreeEditorManager;
        public LoadBoxController loadBoxController;
        public FileInfo loadedFile;
        public GameObject dirtyIcon;
        private Paths paths;
        public Button saveButton, saveAsButton;

        void Start()
        {
            paths = new Paths();
        }

        public void newHandler()
        {
            techTreeEditorManager.createNew();
            updateButtonStates();
        }

        public void loadHandler()
        {
            // Makes sure the custom campaigns folder exists before the box opens; CreateDirectory
            // does nothing when the folder is already there.
            Directory.CreateDirectory(paths.getCampaignPaths(true)["Custom campaigns"]);
            loadBoxController.init("Load tech tree", techTreeEditorManager.editorLauncherManager.campaignPackage.techTreePath, this, "*."+GameData.extension);
        }

        public void updateDirtyIcon(bool dirtyState)
        {
            dirtyIcon.SetActive(dirtyState);
        }

        public void saveHandler()
        {
            if (loadedFile != null)
            {
                techTreeEditorManager.save(loadedFile.FullName);
            }
            else
            {
                saveAsHandler();
            }
        }

        public void saveAsHandler()
        {
            loadBoxController.init("Save tech tree", techTreeEditorManager.editorLauncherManager.campaignPackage.techTreePath, this, "*."+GameData.extension, null, LoadBoxController.FileboxMode.Save);
        }

        public void receiveLoadedFile(FileInfo file)
        {
            techTreeEditorManager.loadFile(file);
            // A file with no entries is not loaded, so Save keeps to the tree's own file.
            if (techTreeEditorManager.currentFile == file)
            {
                loadedFile = file;
            }
            updateButtonStates();
        }

        public void receiveSaveFilename(string fileName)
        {
            techTreeEditorManager.save(fileName);
            // From here on, plain Save writes to this name.
            loadedFile = new FileInfo(fileName);
        }

        /// <summary>
        /// These two overloads have empty bodies, so asset bundle and directory results are
        /// ignored.
        /// </summary>
        public void receiveLoadedFile(AssetBundleFileInfo file)
        {
        }

        public void receiveLoadedFile(DirectoryInfo file)
        {
        }

        public void updateButtonStates()
        {
            // createNew and a successful loadFile set techTreeData, and an enable clears it, so
            // the buttons follow whether a tree is open.
            if (techTreeEditorManager.techTreeData != null)
            {
                saveButton.interactable = true;
                saveAsButton.interactable = true;
            }
            else
            {
                saveButton.interactable = false;
                saveAsButton.interactable = false;
            }
        }
    }
}
