/*
 * Makes a node's input port both a drop target and a drag source for connections in the editor.
 * Each pointer callback reacts only to the left button and passes the port name and node ref name
 * to the shared EditorEvents service, which handles the connection itself. Dragging from an input
 * starts an existing-connection drag. Dropping on it reports the dragged object through
 * pointerDrag.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using JALNERO.Editors.UI.Mission;
using UnityEngine.EventSystems;
using JALNERO.Editors.UI;
using TMPro;
using static TMPro.TMP_Dropdown;
using JALNERO.Editors.UI.Mission.Forms;
using JALNERO.Editors.Events;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class InputPortController : BasePortController, IDropHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public object getValue()
        {
            // The port holds no value, so this always returns null.
            return null;
        }

        public void OnDrop(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                Service<EditorEvents>.GetInstance().FireDropOnInput(portName, nodeRefName, eventData.pointerDrag);
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                Service<EditorEvents>.GetInstance().FireExistingConnectionBeginDrag(portName, nodeRefName);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                Service<EditorEvents>.GetInstance().FireConnectionDrag();
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                Service<EditorEvents>.GetInstance().FireConnectionEndDrag(portName, nodeRefName);
            }
        }
    }
}
