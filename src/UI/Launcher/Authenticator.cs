/*
 * Coordinates mod.io sign-in for the launcher and shows progress and results through AuthScreens.
 * Email sign-in makes sure the mod.io plugin is initialized and then hands off to EmailAuth. Steam
 * sign-in checks the Steam client first. It then finishes at once if a session already exists, or
 * fetches the terms of use, shows them, and on agreement passes the terms hash to SteamAuth.
 * Results end in OnAuthSuccess or OnAuthFail, which close the busy overlay and update the status
 * panels. A caller-supplied success callback is kept across these asynchronous steps.
 */
using ModIO;
using ModIO.UI;
using System;
using UnityEngine;
using JALNERO.Editors.UI.Launcher.Auth;
using ModIO.Implementation;
using System.Collections.Generic;
using ModIO.Implementation.Platform;

namespace JALNERO.Editors.UI.Launcher
{
    public class Authenticator : MonoBehaviour
    {
        public UserProfile modIoUserProfile;

        public AuthScreens authScreens;
        public EmailAuth emailAuth;
        public SteamAuth steamAuth;

        /// <summary>
        /// Hash of the terms last shown. It is saved in OnTermsLoadSuccess and handed to SteamAuth
        /// when the player agrees.
        /// </summary>
        private TermsHash tcHash;
        /// <summary>
        /// Kept between calls, because a later start call with no callback leaves the earlier one
        /// in place, so it can run again on a later success.
        /// </summary>
        private Action successCallback;
        /// <summary>
        /// Created on the first external sign-in start with Steam set to false, and set to true
        /// once the player agrees to the terms.
        /// </summary>
        private Dictionary<UserPortal, bool> agreedTermsThisSession;
        /// <summary>
        /// Remembered so that OnTermsAgree, reached asynchronously after the agreement screen,
        /// knows which provider to continue with.
        /// </summary>
        private AuthenticationServiceProvider currentAuthMethod;

        /// <summary>
        /// Shows the current login state if mod.io is already initialized
        /// </summary>
        public async void Awake()
        {

            // If mod.io is not initialized yet, neither status panel is changed here.
            if (ModIOUnity.IsInitialized())
            {
                var isAuthed = await ModIOUnityAsync.IsAuthenticated();
                // Both a failed authentication check and a failed user fetch fall back to the
                // logged-out status.
                if (isAuthed.Succeeded())
                {
                    //Get the user object
                    var userResult = await ModIOUnityAsync.GetCurrentUser();
                    if (userResult.result.Succeeded())
                    {
                        authScreens.showUserLoggedIn(userResult.value);
                    }
                    else
                    {
                        authScreens.showUserLoggedOut();
                    }
                }
                else
                {
                    authScreens.showUserLoggedOut();
                }
            }
        }

        public void logoutRequest()
        {
            var result = ModIOUnity.LogOutCurrentUser();
            if (result.Succeeded())
            {
                authScreens.showUserLoggedOut();
                authScreens.showSuccessScreen("You are now logged out.");

            }
            else
            {
                // On failure the error panel shows the result message and has no follow-up
                // callback.
                authScreens.showErrorScreen(result.message, null);
            }
        }

        public void handleLoginButtonRequest()
        {
            startEmailAuth();
        }


        /// <summary>
        /// Start email auth process.
        /// </summary>
        public void startEmailAuth(Action successCallback = null)
        {
            //Initialize mod.io if it wasn't already
            if (!ModIOUnity.IsInitialized())
            {
                var result = ModIOUnity.InitializeForUser("DustFleetUser");
                // An initialization failure is reported through OnAuthFail and stops the flow
                // before EmailAuth starts.
                if (!result.Succeeded())
                {
                    OnAuthFail(result);
                    return;
                }
            }

            if (successCallback != null)
            {
                this.successCallback = successCallback;
            }

            // init must come before DoAuth, so that EmailAuth has this Authenticator to report
            // back to.
            emailAuth.init(this);
            emailAuth.DoAuth();
        }


        /// <summary>
        /// Start external auth (eg steam,xbox live etc)
        /// </summary>
        public void startAuth(AuthenticationServiceProvider authService, Action successCallback = null)
        {
            // Set before initialization, so the value is current even if this call returns early.
            currentAuthMethod = authService;

            //Initialize mod.io if it wasn't already
            if (!ModIOUnity.IsInitialized())
            {
                var result = ModIOUnity.InitializeForUser("DustFleetUser");
                if (!result.Succeeded())
                {
                    OnAuthFail(result);
                    return;
                }
            }

            //Setup terms agreement needs
            if (agreedTermsThisSession == null)
            {
                agreedTermsThisSession = new Dictionary<UserPortal, bool>
                {
                    { UserPortal.Steam, false }
                };
            }

            if (successCallback != null)
            {
                this.successCallback = successCallback;
            }

            // Only Steam is handled. For any other provider the method returns after setup without
            // showing anything.
            if (authService == AuthenticationServiceProvider.Steam)
            {
                if (!Steamworks.SteamClient.IsValid)
                {
                    authScreens.showErrorScreen("Not connected to Steam. Please connect to Steam to use this sign-in method.");
                    return;
                }

                // The busy overlay stays up until OnAuthSuccess, OnAuthFail, OnError or a terms
                // disagreement hides it.
                authScreens.showBusyScreen("Authenticating with Steam...");
                StartAuthFlowWithTerms();
            }
        }

        public async void StartAuthFlowWithTerms()
        {
            //If we're logged in, dont bother to authenticate
            var isAuthed = await ModIOUnityAsync.IsAuthenticated();
            // An existing session skips the terms screen and goes straight to fetching the user.
            if (isAuthed.Succeeded())
            {
                Debug.Log("Already logged in");
                OnAuthSuccess();
            }
            else
            {

                //Check the terms of service to display before authenticating
                var result = await ModIOUnityAsync.GetTermsOfUse();
                if (result.result.Succeeded())
                {
                    Debug.Log("Successfully retrieved the terms of use: " + result.value.termsOfUse);
                    // The busy overlay is not hidden here, so it stays active while the agreement
                    // panel is shown.
                    OnTermsLoadSuccess(result.value);
                }
                else
                {
                    Debug.Log("Failed to retrieve the terms of use");
                    OnError(result.result);
                }
            }
        }

        async public void OnAuthSuccess()
        {
            Debug.Log("Player is now authenticated to mod.io");

            //Get the user object
            var userResult = await ModIOUnityAsync.GetCurrentUser();
            if (!userResult.result.Succeeded())
            {
                OnAuthFail(userResult.result);
                return;
            }

            // The cached profile is only replaced when the fetch succeeds.
            this.modIoUserProfile = userResult.value;

            authScreens.hideBusyScreen();

            if (successCallback != null)
            {
                // The callback runs before the status panel switches to logged in.
                successCallback();
            }

            authScreens.showUserLoggedIn(modIoUserProfile);
        }

        //
        // This function will be called back when user authentication fails.
        //
        public void OnAuthFail(Result e)
        {
            Debug.LogError("Authentication failed: " + e.ToString());

            authScreens.hideBusyScreen();
            authScreens.showErrorScreen(e.ToString());
        }

        private void OnError(Result e)
        {
            authScreens.hideBusyScreen();
            authScreens.showErrorScreen(e.ToString());
        }

        private void OnTermsLoadSuccess(TermsOfUse obj)
        {
            authScreens.showAgreementScreen(obj, OnTermsAgree, OnTermsDisagree);
            // The hash is saved after the screen is shown. It is only read once the player clicks
            // agree, which happens on a later interaction.
            tcHash = obj.hash;
        }

        private void OnTermsAgree()
        {
            authScreens.hideAgreementScreen();

            if (currentAuthMethod == AuthenticationServiceProvider.Steam)
            {
                // SteamAuth gets the hash of the terms the player just saw. The agreement is
                // recorded before the request starts.
                steamAuth.init(this, tcHash);
                agreedTermsThisSession[UserPortal.Steam] = true;
                steamAuth.DoAuth();
            }
        }

        private void OnTermsDisagree()
        {
            authScreens.hideAgreementScreen();
            authScreens.hideBusyScreen();
            authScreens.showErrorScreen("You cannot upload Campaigns unless you agree to the Mod.io terms.");
        }
    }
}
