/*
 * Uploads the current campaign package to mod.io through the ModIO library. On enable it validates
 * the package, initialises ModIO when needed and checks sign-in. If the user is not signed in, it
 * starts email authentication with startUpload as the next step. startUpload either creates a new
 * mod profile or edits the existing one, chosen by the stored modIoId. A newly created id is
 * written back into the campaign data and saved to disk. doDataUpload then uploads the package
 * directory as a modfile and shows a success or error screen.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using JALNERO.Editors.UI.Launcher.Auth;

namespace JALNERO.Editors.UI.Launcher
{
    public class UploaderManager : MonoBehaviour, IModalView
    {
        public Authenticator authenticator;
        public AuthScreens authScreens;
        public EditorLauncherManager editorLauncherManager;

        private async void OnEnable()
        {
            // Each validation message becomes one line of the error screen, and the upload is not
            // started.
            List<string> validation = editorLauncherManager.campaignPackage.validate();

            if (validation.Count > 0)
            {
                authScreens.showErrorScreen(string.Join("\n", validation), null);
                return;
            }

            //authentication part start
            if (!ModIO.ModIOUnity.IsInitialized())
            {
                // Initialisation happens only if ModIO is not set up yet, so enabling the view
                // again does not initialise it twice.
                ModIO.ModIOUnity.InitializeForUser("DustFleetUser");
            }

            if ((await ModIO.ModIOUnityAsync.IsAuthenticated()).Succeeded())
            {
                startUpload();
            }
            else
            {
                // startUpload is handed to the email flow instead of being called here.
                authenticator.startEmailAuth(startUpload);
            }
            //authentication part end
        }

        private void OnError(ModIO.Result e)
        {
            authScreens.hideBusyScreen();
            authScreens.showErrorScreen(e.message, null);
        }

        /// <summary>
        /// The new id is stored and saved before the files are uploaded, so the next upload of this
        /// package takes the edit branch.
        /// </summary>
        private void OnNewModSubmitted(ModIO.ModId updatedProfile)
        {
            //mod.io profile created/updated
            editorLauncherManager.campaignPackage.campaignData.modIoId = (int)updatedProfile.id;
            saveCampaignData();
            Debug.Log("Profile uploaded...");
            doDataUpload(updatedProfile);
        }

        /// <summary>
        /// No save here, because editing keeps the id that is already stored.
        /// </summary>
        private void OnChangesSubmitted(ModIO.ModId? updatedProfile)
        {
            //mod.io profile created/updated
            Debug.Log("Profile uploaded...");
            doDataUpload(updatedProfile);
        }

        private void OnModBinaryUploaded()
        {
            //mod.io file data updated
            authScreens.hideBusyScreen();
            authScreens.showSuccessScreen("Your campaign has been uploaded.");
            Debug.Log("Campaign uploaded...");
        }

        /// <summary>
        /// The whole package directory is uploaded with a version string of "1" on every upload.
        /// </summary>
        private async void doDataUpload(ModIO.ModId? updatedProfile)
        {
            authScreens.showBusyScreen("Uploading campaign data...");
            ModIO.Result res = await ModIO.ModIOUnityAsync.UploadModfile(
                new ModIO.ModfileDetails { modId = updatedProfile, directory = editorLauncherManager.campaignPackage.path, version = "1"});

            if (res.Succeeded())
            {
                OnModBinaryUploaded();
            }
            else
            {
                OnError(res);
            }
        }

        private async void startUpload()
        {
            ModIO.ModProfileDetails profile = new ModIO.ModProfileDetails();

            profile.name = editorLauncherManager.campaignPackage.campaignData.displayName;
            profile.summary = editorLauncherManager.campaignPackage.campaignData.campaignDescription;

            // A modIoId of -1 means the campaign has no profile yet; any other value is taken as
            // an existing mod id.
            if (editorLauncherManager.campaignPackage.campaignData.modIoId == -1)
            {
                //if this is a new mod
                authScreens.showBusyScreen("Creating new campaign profile...");
                ModIO.CreationToken token = ModIO.ModIOUnity.GenerateCreationToken();

                Sprite campaignImage = editorLauncherManager.campaignPackage.getCampaignImage();
                // The logo is set only when the package has a campaign image; otherwise the
                // profile is created without one.
                if (campaignImage != null)
                {
                    profile.logo = campaignImage.texture;
                }

                ModIO.ResultAnd<ModIO.ModId> profileInfo = await ModIO.ModIOUnityAsync.CreateModProfile(token, profile);

                if (profileInfo.result.Succeeded())
                {
                    ModIO.ModId modId = profileInfo.value;
                    Debug.Log("created new mod profile with id " + modId.id.ToString());
                    OnNewModSubmitted(modId);
                }
                else
                {
                    OnError(profileInfo.result);
                }
            } else
            {
                //this is an existing mod and we edit it
                authScreens.showBusyScreen("Updating campaign profile...");
                // The stored int id is wrapped as a ModId so EditModProfile targets the existing
                // profile.
                profile.modId = new ModIO.ModId(editorLauncherManager.campaignPackage.campaignData.modIoId);
                ModIO.Result res = await ModIO.ModIOUnityAsync.EditModProfile(profile);

                if (res.Succeeded())
                {
                    OnChangesSubmitted(profile.modId);
                }
                else
                {
                    OnError(res);
                }
            }
        }

        /// <summary>
        /// IModalView member; returns this component's own GameObject.
        /// </summary>
        public GameObject getModalGameObject()
        {
            return gameObject;
        }

        private string getTemporaryCampaignImagePath()
        {
            if (File.Exists(editorLauncherManager.campaignPackage.path + "/menuImage.png"))
            {
                return editorLauncherManager.campaignPackage.path + "/menuImage.png";
            }
            else
            {
                Texture2D readableTexture = getReadableTexture(editorLauncherManager.campaignPackage.getCampaignImage().texture);
                byte[] contents = readableTexture.EncodeToPNG();
                File.WriteAllBytes(Application.temporaryCachePath + "/campaignUploadImage.png", contents);
                Debug.Log(Application.temporaryCachePath + "/campaignUploadImage.png");
                return Application.temporaryCachePath + "/campaignUploadImage.png";
            }
        }

        Texture2D getReadableTexture(Texture2D source)
        {
            RenderTexture tmp = RenderTexture.GetTemporary(
                source.width,
                source.height,
                0,
                RenderTextureFormat.Default,
                RenderTextureReadWrite.Linear);

            // Blit the pixels on texture to the RenderTexture
            Graphics.Blit(source, tmp);

            // Backup the currently set RenderTexture
            RenderTexture previous = RenderTexture.active;

            // Set the current RenderTexture to the temporary one we created
            RenderTexture.active = tmp;

            // Create a new readable Texture2D to copy the pixels to it
            Texture2D readableText = new Texture2D(source.width, source.height);

            // Copy the pixels from the RenderTexture to the new Texture
            readableText.ReadPixels(new Rect(0, 0, tmp.width, tmp.height), 0, 0);
            readableText.Apply();

            // Reset the active RenderTexture
            RenderTexture.active = previous;

            // Release the temporary RenderTexture
            RenderTexture.ReleaseTemporary(tmp);

            return readableText;
        }

        void Update()
        {
        }

        public void saveCampaignData()
        {
            string toFile = editorLauncherManager.campaignPackage.campaignData.getJSONObject(false).ToString();
            // Overwrites the file at campaignDataPath with the campaign data as JSON, including
            // its current modIoId.
            File.WriteAllText(editorLauncherManager.campaignPackage.campaignDataPath, toFile);
        }

        public GameObject getMyGameObject()
        {
            return gameObject;
        }
    }
}
