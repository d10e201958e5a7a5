/*
 * Drives the sign-in UI panels: a busy overlay, an error panel with an optional one-shot callback,
 * a success panel, a terms agreement panel built from a link template, two email entry panels, and
 * a logged-in/logged-out status pair. Each show method activates its panel and fills its text,
 * while the matching hide method only deactivates it. The agreement panel stores the agree and
 * disagree callbacks that the button handlers invoke later. The error panel stores a callback that
 * one error click runs. getModalGameObject reports which of four panels is open, checked in a
 * fixed order.
 */
using JALNERO.UI.Animation;
using ModIO;
using ModIO.UI;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Launcher
{
    public class AuthScreens : MonoBehaviour, IModalView
    {

        public GameObject busyScreen;
        public TextPrinter busyDescription;

        public GameObject errorScreen;
        public TextPrinter errorDescription;

        public GameObject successScreen;
        public TextPrinter successDescription;

        [Header("Agreement screen")]
        public GameObject agreeScreen;
        public TextPrinter agreeDescription;
        public GameObject agreeLinkTemplate;
        public Button agreeYesButton;
        public Button agreeNoButton;
        public Text agreeYesButtonText;
        public Text agreeNoButtonText;

        [Header("Email sign in screen")]
        public GameObject emailRequestScreen;
        public GameObject emailCodeRequestScreen;
        public TMP_InputField emailInputField;
        public TMP_InputField emailCodeInputField;

        [Header("User status")]
        public TextMeshProUGUI userName;
        public GameObject loggedInScreen;
        public GameObject loggedOutScreen;

        [Header("Auto assigned")]
        public List<GameObject> agreeLinks = new List<GameObject>();

        /// <summary>
        /// Set by showAgreementScreen and showErrorScreen and invoked by the click handlers. Each
        /// new show call replaces the previous value.
        /// </summary>
        Action agreeCallback;
        Action disagreeCallback;
        Action errorCallback;

        public void showUserLoggedIn(UserProfile user)
        {
            loggedInScreen.SetActive(true);
            loggedOutScreen.SetActive(false);
            userName.text = user.username;
        }

        public void showUserLoggedOut()
        {
            loggedInScreen.SetActive(false);
            loggedOutScreen.SetActive(true);
        }

        public void showBusyScreen(string text)
        {
            busyScreen.SetActive(true);
            busyDescription.text = text;
        }

        public void hideBusyScreen()
        {
            busyScreen.SetActive(false);
        }

        /// <summary>
        /// Passing no callback clears any earlier one, so a click on a later error panel won't
        /// rerun an old action.
        /// </summary>
        public void showErrorScreen(string text, Action newErrorCallback = null)
        {
            errorScreen.SetActive(true);
            errorDescription.text = text;
            errorCallback = newErrorCallback;
        }

        public void hideErrorScreen()
        {
            errorScreen.SetActive(false);
        }

        public void OnErrorClick()
        {
            // The callback is cleared after it runs, so a second click does nothing until another
            // error is shown with a new callback.
            if (errorCallback != null)
            {
                errorCallback();
                errorCallback = null;
            }
        }

        public void showSuccessScreen(string text)
        {
            successScreen.SetActive(true);
            successDescription.text = text;
        }

        public void hideSuccessScreen()
        {
            successScreen.SetActive(false);
        }

        public void showEmailScreen()
        {
            emailRequestScreen.SetActive(true);
            // The field is emptied every time the panel opens, so a previously typed address is
            // not shown again.
            emailInputField.text = "";
        }

        public void hideEmailScreen()
        {
            emailRequestScreen.SetActive(false);
        }

        public void showEmailCodeScreen()
        {
            emailCodeRequestScreen.SetActive(true);
            // The code field is emptied on each opening, in the same way as the address field.
            emailCodeInputField.text = "";
        }

        public void hideEmailCodeScreen()
        {
            emailCodeRequestScreen.SetActive(false);
        }

        public void showAgreementScreen(TermsOfUse termsOfUseInfo, Action agreeCallback, Action disagreeCallback)
        {
            //Get rid of old links
            for (int i = 0; i < agreeLinks.Count; i++)
            {
                Destroy(agreeLinks[i]);
            }
            // Destroy only takes effect at the end of the frame, so the list is cleared here to
            // drop the old references at once. The loop below then refills it with only the new
            // rows.
            agreeLinks.Clear();

            //Enable panel
            agreeScreen.SetActive(true);
            // The template stays hidden because it only serves as the source for copies, and each
            // copy is activated separately below.
            agreeLinkTemplate.SetActive(false);

            agreeDescription.setText(termsOfUseInfo.termsOfUse);
            agreeYesButtonText.text = "Agree";
            agreeNoButtonText.text = "Disagree";


            //create new links
            for (int i = 0; i < termsOfUseInfo.links.Length; i++)
            {
                // Each copy is parented beside the template, so it lands in the same layout. For
                // two terms links, two rows are added and agreeLinks holds exactly those two.
                GameObject agreeLink = Instantiate(agreeLinkTemplate, agreeLinkTemplate.transform.parent);
                // The row text shows the link name followed by the URL in bold yellow rich text,
                // while the LinkLauncher receives the bare URL.
                agreeLink.GetComponent<Text>().text = termsOfUseInfo.links[i].name + ": <b><color=yellow>" + termsOfUseInfo.links[i].url + "</color></b>";
                agreeLink.GetComponent<LinkLauncher>().url = termsOfUseInfo.links[i].url;
                agreeLink.SetActive(true);
                agreeLinks.Add(agreeLink);
            }

            //Bind callbacks
            this.agreeCallback = agreeCallback;
            this.disagreeCallback = disagreeCallback;
        }

        public void hideAgreementScreen()
        {
            agreeScreen.SetActive(false);
        }


        public void onAgreeClick()
        {
            agreeCallback();
        }


        public void onDisagreeClick()
        {
            disagreeCallback();
        }

        public GameObject getModalGameObject()
        {
            // Checked in the order busy, error, success, agreement, so if several are open the
            // first one found is returned. The email and status panels are never returned.
            if (busyScreen.activeSelf)
                return busyScreen;
            if (errorScreen.activeSelf)
                return errorScreen;
            if (successScreen.activeSelf)
                return successScreen;
            if (agreeScreen.activeSelf)
                return agreeScreen;

            return busyScreen; //If none of these are open, return the first one
        }

        public GameObject getMyGameObject()
        {
            return this.gameObject;
        }
    }


}
