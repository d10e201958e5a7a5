/*
 * Connects the launcher's new and load buttons to the shared file box and routes the chosen result
 * back to EditorLauncherManager. A save-as result creates a new campaign there, and a picked
 * directory is loaded as a campaign. The remaining IFileRequester callbacks and both save handlers
 * do nothing.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using JALNERO.Editors.UI.Files;
using DF.Sys;

namespace JALNERO.Editors.UI.Launcher
{
    public class FileManagerController : MonoBehaviour, IFileRequester
    {
        public EditorLauncherManager editorLauncherManager;
        public LoadBoxController loadBoxController;

        private Paths paths;

        private void Start()
        {
            // Paths is created in Start, so both handlers rely on Start having run before a button
            // is pressed.
            paths = new Paths();
        }

        public void newHandler()
        {
            Dictionary<string, string> campaignPaths = paths.getCampaignPaths(Application.isEditor);
            // The custom campaigns folder is created if missing, so the file box can open in it.
            // Both handlers start there and pass the full map of campaign paths.
            Directory.CreateDirectory(campaignPaths["Custom campaigns"]);

            loadBoxController.init("New project", campaignPaths["Custom campaigns"], this, "", campaignPaths, LoadBoxController.FileboxMode.SaveAs);
        }

        public void loadHandler()
        {
            Dictionary<string, string> campaignPaths = paths.getCampaignPaths(Application.isEditor);
            Directory.CreateDirectory(campaignPaths["Custom campaigns"]);

            loadBoxController.init("Load project", campaignPaths["Custom campaigns"], this, "", campaignPaths, LoadBoxController.FileboxMode.Open);
        }

        public void saveHandler()
        {
        }

        public void saveAsHandler()
        {
        }

        public void receiveLoadedFile(FileInfo file)
        {
        }

        public void receiveSaveFilename(string fileName)
        {
            // The name returned by the SaveAs box becomes the path of a new campaign package.
            editorLauncherManager.createNew(fileName);
        }

        public void receiveLoadedFile(AssetBundleFileInfo file)
        {
        }

        public void receiveLoadedFile(DirectoryInfo file)
        {
            // A chosen directory is treated as a campaign package and replaces whatever package is
            // open.
            editorLauncherManager.loadFile(file);
        }
    }
}
