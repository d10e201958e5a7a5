/*
 * Keeps a screen-space text label over a world object. init sets the target and the text, and each
 * frame Update projects the target through sceneCamera onto the label's RectTransform, hiding the
 * text while the target is behind the camera.
 */
using JALNERO.Editors.UI.Unity.Mission;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace JALNERO.Editors.UI.Mission {
    public class MapLabel: MonoBehaviour {
        
        public TextMeshProUGUI labelText;
        
        public GameObject attachedTo;

        public Camera sceneCamera;

        private bool amInFrontOfCameraFlag;

        public void init(GameObject target, string text) {
            attachedTo = target;
            labelText.text = text;
        }

        public void Update() {
            amInFrontOfCameraFlag = amInFrontOfCamera();
            if (amInFrontOfCameraFlag) {
                Vector2 screenPos = sceneCamera.WorldToScreenPoint(attachedTo.transform.position);
                GetComponent<RectTransform>().position = new Vector3(screenPos.x, screenPos.y, 0);
            }
            // SetActive is only called when visibility changes; while hidden, the label keeps its
            // last screen position because the move above is skipped.
            if (amInFrontOfCameraFlag != labelText.gameObject.activeSelf) {
                labelText.gameObject.SetActive(amInFrontOfCameraFlag);
            }
        }

        private bool amInFrontOfCamera()

        {

            // Moves the target into the camera's local space, where a negative z means the target
            // lies behind the camera.
            Vector3 viewPos = sceneCamera.transform.InverseTransformPoint (attachedTo.transform.position);
            if (viewPos.z < 0) {
                return false;
            }
            return true;
                  
        }
    }
}
