/*
 * Shows and edits the label of one DFScript item on its node, writing each text change straight
 * back to the item. init must run before the show or hide methods, since they use the item and the
 * editor window that it sets. It applies the item's saved visibility and text. The text is set
 * without notification, so the listener doesn't fire for the initial value.
 */
using JALNERO.Core.Data.DFScript;
using JALNERO.UI.WindowTools.Window.Content;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace JALNERO.Editors.UI.Mission.NodeEditor
{
    public class NodeLabelHelper : MonoBehaviour
    {
        public DFScriptController.DFScriptItemBase dfScriptItem;
        public TMP_InputField inputField;

        private JALNERO.UI.WindowTools.Window.WindowController nodeEditorWindow;

        public void init(DFScriptController.DFScriptItemBase dfScriptItem, JALNERO.UI.WindowTools.Window.WindowController nodeEditorWindow)
        {
            this.dfScriptItem = dfScriptItem;
            this.nodeEditorWindow = nodeEditorWindow;
            if(this.dfScriptItem.showLabel)
            {
                showLabel();
            } else
            {
                hideLabel();
            }
            inputField.SetTextWithoutNotify(this.dfScriptItem.itemLabel);
            inputField.onValueChanged.AddListener(labelValueChange);
        }

        private void labelValueChange(string newLabel)
        {
            dfScriptItem.itemLabel = newLabel;
        }

        public void showLabel()
        {
            this.gameObject.SetActive(true);
            dfScriptItem.showLabel = true;
            // Rescaled on every showing, so the label keeps its canvas size whatever the current
            // scale of the node content.
            updateScale();
        }

        public void hideLabel()
        {
            this.gameObject.SetActive(false);
            dfScriptItem.showLabel = false;
        }

        public void updateScale()
        {
            // Each axis divides the canvas scale by the content's world scale. With canvas scale 1
            // and content scaled to 2, the label gets local scale 0.5, which cancels the content's
            // scaling.
            transform.localScale = new Vector3(nodeEditorWindow.GBWindowManager.getCanvasScale().x / nodeEditorWindow.content.transform.lossyScale.x, nodeEditorWindow.GBWindowManager.getCanvasScale().y / nodeEditorWindow.content.transform.lossyScale.y, 1);
        }
    }
}
