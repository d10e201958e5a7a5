/*
 * Runs the email sign-in flow of the launcher's Authenticator through its screens. The flow asks
 * for an email, requests a code with ModIO, then submits the code the user types.
 */
using UnityEngine;

namespace JALNERO.Editors.UI.Launcher.Auth
{
    public class EmailAuth : MonoBehaviour
    {
        Authenticator authenticator;

        public void init(Authenticator a)
        {
            authenticator = a;
        }

        public void DoAuth()
        {
            authenticator.authScreens.showEmailScreen();
        }

        public async void OnEmailEntered()
        {
            authenticator.authScreens.hideEmailScreen();
            authenticator.authScreens.showBusyScreen("Sending email request...");
            // The method is async void, so a failure inside the awaited request does not reach the
            // caller that raised the event.
            var sent = await ModIO.ModIOUnityAsync.RequestAuthenticationEmail(authenticator.authScreens.emailInputField.text);
            if (sent.Succeeded())
            {
                authenticator.authScreens.hideBusyScreen();
                authenticator.authScreens.showEmailCodeScreen();
            }
            else
            {
                Debug.Log("Failed to send security code to that email address");
                authenticator.authScreens.hideBusyScreen();
                // The error screen gets no callback here, so dismissing it does not reopen the
                // email entry.
                authenticator.authScreens.showErrorScreen("Unable to send security code: " + sent.message, null);
            }
        }

        public void OnCodeFailed()
        {
            authenticator.authScreens.showEmailCodeScreen();
        }

        public void OnCancelEmailEntry()
        {
            authenticator.authScreens.hideEmailScreen();
        }

        public async void OnCodeEntered()
        {
            authenticator.authScreens.hideEmailCodeScreen();
            authenticator.authScreens.showBusyScreen("Sending code...");
            var sent = await ModIO.ModIOUnityAsync.SubmitEmailSecurityCode(authenticator.authScreens.emailCodeInputField.text);
            if (sent.Succeeded())
            {
                authenticator.OnAuthSuccess();
            }
            else
            {
                authenticator.authScreens.hideBusyScreen();
                // On failure OnCodeFailed is passed as the callback so the code screen can be
                // shown again; a rejected code gets its own message, and other failures show the
                // result's message.
                authenticator.authScreens.showErrorScreen(sent.IsInvalidSecurityCode() ? "Invalid security code" : sent.message, OnCodeFailed);
            }
        }

        public void OnCancelEmailCodeEntry()
        {
            authenticator.authScreens.hideEmailCodeScreen();
        }
    }
}
