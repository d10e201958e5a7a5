/*
 * Lets the user pick an audio clip from the campaign package's asset bundle and play it back.
 * loadHandler opens the load box on that bundle, and the pick comes back through
 * receiveLoadedFile(AssetBundleFileInfo), which converts the path, loads the clip, stores the name
 * and fires the change event. setValue restores a stored name without firing the event, and
 * playSample loads the clip when needed before playing it on this object's AudioSource.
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
    public class AudioSelectorController : BaseFormElementAsset, IFileRequester
    {

        [Header("External")]
        public LoadBoxController loadBoxController;

        [Space]

        public TextMeshProUGUI formName;
        public Button loadButton, playButton;
        public TextMeshProUGUI filename;


        private Paths paths;
        private AudioClip audioClip;
        private AudioSource audioSource;

        /// <summary>
        /// Asset path used as the bundle key and returned by getValue; it stays empty until a file
        /// is chosen or set.
        /// </summary>
        private string audioFileName = "";

        public void Awake()
        {
            paths = new Paths();
            audioSource = this.gameObject.GetComponent<AudioSource>();
        }


        public string getValue()
        {
            return audioFileName;
        }

        /// <summary>
        /// Stores the name without firing a change event. The earlier clip is dropped; an empty
        /// name skips loading.
        /// </summary>
        public void setValue(string stringVersion)
        {

            filename.text = stringVersion;
            audioFileName = stringVersion;
            audioClip = null;
            
            if(stringVersion != "")
            {

                loadAsset(stringVersion);
            }
        }


        /// <summary>
        /// Does nothing when the package has no asset bundle. The custom campaigns folder is
        /// created first if it is missing, and then the load box opens filtered to mp3 and wav.
        /// </summary>
        public void loadHandler()
        {
       


            if (editorLauncherManager.campaignPackage.assetBundle != null)
            {


                System.IO.Directory.CreateDirectory(paths.getCampaignPaths()["Custom campaigns"]);
                loadBoxController.init("Load audio file", "", this, "mp3,wav", null, LoadBoxController.FileboxMode.OpenFileForEach, true, editorLauncherManager.campaignPackage.assetBundle);

            }
        }

        /// <summary>
        /// Tries one load when no clip is cached. If the bundle is missing or holds no asset under
        /// that name, the clip stays null and nothing plays.
        /// </summary>
        public void playSample()
        {

            if (audioClip == null)
            {

                loadAsset(audioFileName);
            }

            if (audioClip != null)
            {
                audioSource.PlayOneShot(audioClip);
            }
            
        }


        public void receiveLoadedFile(System.IO.FileInfo file)
        {
        }

        public void receiveSaveFilename(string fileName)
        {
        }

        public void loadAsset(string fileName)
        {
            if (editorLauncherManager.campaignPackage.assetBundle != null)
            {
                audioClip = editorLauncherManager.campaignPackage.assetBundle.LoadAsset<AudioClip>(fileName);
            }
        }

        public void receiveLoadedFile(AssetBundleFileInfo file)
        {



            // The converted path serves as the key for loading and as the text that is shown and
            // stored.
            loadAsset(MissionAssetPath.FromRealPath(file.FullName));

            filename.text = MissionAssetPath.FromRealPath(file.FullName);
            audioFileName = filename.text;
            fireValueChangedEvent();
        }

        public void receiveLoadedFile(System.IO.DirectoryInfo file)
        {
        }
    }
}
