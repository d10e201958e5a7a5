/*
 * Makes quitting a two-step action. quitBegin swaps the quit button for a confirm panel, and the
 * panel closes again if no confirmation comes within inactionRevertTime seconds.
 */
using UnityEngine;

namespace JALNERO.Editors.UI.Launcher
{
    public class QuitButtonController : MonoBehaviour
    {
        public GameObject quitConfirmContainer;
        public GameObject quitButton;

        private float inactionRevertTime = 3f;
        private float lastInteraction;

        // Start is called before the first frame update
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
            // lastInteraction is only set in quitBegin, so the timer runs from opening the panel;
            // for example, opened at 10 s, it closes on the first frame after 13 s.
            if(lastInteraction + inactionRevertTime < Time.time)
            {
                if (quitConfirmContainer.activeSelf)
                {
                    quitCancel();
                }
            }
        }

        public void quitBegin()
        {
            quitConfirmContainer.SetActive(true);
            quitButton.SetActive(false);
            lastInteraction = Time.time;
        }

        public void quitConfirm()
        {
            Application.Quit();

        }

        public void quitCancel()
        {
            quitConfirmContainer.SetActive(false);

            if (quitButton != null)
            {
                quitButton.SetActive(true);
            }
        }
    }
}
