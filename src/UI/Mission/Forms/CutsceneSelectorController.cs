/*
 * Lets the user pick a playable cutscene asset from the campaign package's asset bundle and stores
 * its converted asset path as the form value. loadHandler opens the load box on that bundle, and
 * receiveLoadedFile(AssetBundleFileInfo) stores the pick and fires the change event. setValue
 * restores a stored name without firing the event.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using JALNERO.Core.DFScript.Missions;
using JALNERO.Editors.UI.Files;
using JALNERO.Editors.UI.Mission.Play;
using JALNERO.Sys.Platform;
using JALNERO.Core.Config;
using DF.Sys;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class CutsceneSelectorController : BaseFormElementAsset, IFileRequester
    {

        [Header("External")]
        public LoadBoxController loadBoxController;

        [Space]

        public TextMeshProUGUI formName;
        public Button loadButton;
        public TextMeshProUGUI filename;


        private Paths paths;
        private string cutsceneFileName = "";

        public void Awake()
        {
            paths = new Paths();
        }


        public string getValue()
        {
            return cutsceneFileName;
        }

        public void setValue(string stringVersion)
        {



            filename.text = stringVersion;
            cutsceneFileName = stringVersion;
        }


        public void loadHandler()
        {

            // Nothing opens when the package has no asset bundle; the custom campaigns folder is
            // created first when it is missing.
            if (editorLauncherManager.campaignPackage.assetBundle != null)
            {

                System.IO.Directory.CreateDirectory(paths.getCampaignPaths()["Custom campaigns"]);
                loadBoxController.init("Load cutscene file", "", this, "playable", null, LoadBoxController.FileboxMode.OpenFileForEach, true, editorLauncherManager.campaignPackage.assetBundle);

            }
        }




        /// <summary>
        /// Only asset bundle picks are handled; plain file, save name and directory callbacks are
        /// ignored.
        /// </summary>
        public void receiveLoadedFile(System.IO.FileInfo file)
        {
        }

        public void receiveSaveFilename(string fileName)
        {
        }




        public void receiveLoadedFile(AssetBundleFileInfo file)
        {

            filename.text = MissionAssetPath.FromRealPath(file.FullName);
            cutsceneFileName = filename.text;
            fireValueChangedEvent();

        }

        public void receiveLoadedFile(System.IO.DirectoryInfo file)
        {
        }
    }
}
