/*
 * Handles one node window in the mission node editor: its context menu and its drag events. Menu
 * entries map to clone, delete and label visibility actions on the shared NodeEditorHelper or on
 * the node's NodeLabelHelper. Dragging with either drag modifier key held makes the drag sticky.
 * The node's downstream nodes are then collected so NodeEditorHelper moves them along, and the
 * list is cleared when the drag ends.
 */
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;
using JALNERO.Editors.UI.CommonFormElements.DFScript;
using JALNERO.UI.WindowTools.Window;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JALNERO.Editors.UI.Mission.NodeEditor
{
    public class NodeHelper : IWindowHelper
    {
        public NodeEditorHelper nodeEditorHelper;
        public WindowController nodeWindow;
        public bool dragIsSticky;
        private NodeLabelHelper nodeLabelHelper;
        private List<BaseEditor> stickyDragChildren = new List<BaseEditor>();
        private BaseEditor baseEditor;

        public NodeHelper(WindowController nodeWindow, NodeEditorHelper nodeEditorHelper)
        {
            this.nodeEditorHelper = nodeEditorHelper;
            this.nodeWindow = nodeWindow;

            // The label helper is optional. Without one, the label menu entries are left out and
            // no label is initialised.
            nodeLabelHelper = nodeWindow.GetComponentInChildren<NodeLabelHelper>();
            baseEditor = nodeEditorHelper.getEditorByWindow(nodeWindow);
            if (nodeLabelHelper != null)
            {
                nodeLabelHelper.init(baseEditor.dataSource, nodeEditorHelper.nodeEditorWindow);
            }
        }

        public Dictionary<string, System.Object> getMenuData()
        {
            Dictionary<string, System.Object> menu = new Dictionary<string, System.Object>();
            menu.Add("Clone", "clone");
            menu.Add("Delete", "delete");
            if (nodeLabelHelper != null)
            {
                // Only the entry that changes the current state is offered: a hidden label gives
                // Show label, and a visible one gives Hide label.
                if (baseEditor.dataSource.showLabel==false)
                {
                    menu.Add("Show label", "showLabel");
                } else
                {
                    menu.Add("Hide label", "hideLabel");
                }
                
            }
            return menu;
        }

        public void menuOptionSelected(System.Object selectedOption)
        {
            // Values are lowercased before matching, so showLabel and hideLabel reach the
            // showlabel and hidelabel cases. Unknown values do nothing.
            string menuOption = ((string)(selectedOption)).ToLower();
            switch (menuOption)
            {
                case "delete":
                    nodeEditorHelper.removeEditor(nodeWindow);
                    return;
                case "clone":
                    nodeEditorHelper.cloneEditor(nodeWindow);
                    return;
                case "showlabel":
                    nodeLabelHelper.showLabel();
                    return;
                case "hidelabel":
                    nodeLabelHelper.hideLabel();
                    return;
            }
        }

        public void Update()
        {
            
        }

        public void OnBeginDrag(WindowController windowController)
        {
            if (Input.GetKey(nodeEditorHelper.nodeEditorWindow.GBWindowManager.dragModifier) || Input.GetKey(nodeEditorHelper.nodeEditorWindow.GBWindowManager.dragModifier2)) 
            {
                dragIsSticky = true;
                // Downstream nodes are collected once at drag start, and that same list is passed
                // to every OnDrag and OnEndDrag.
                stickyDragChildren = nodeEditorHelper.getDownstreamNodes(nodeEditorHelper.getEditorByWindow(windowController), true);
            } else
            {
                dragIsSticky = false;
                // Clearing on a plain drag keeps nodes from an earlier sticky drag from moving.
                stickyDragChildren.Clear();
            }
            nodeEditorHelper.OnBeginNodeDrag(windowController);
        }

        public void OnDrag(WindowController windowController, Vector3 distanceMoved)
        {
            nodeEditorHelper.OnNodeDrag(windowController, distanceMoved, stickyDragChildren);
        }

        public void OnEndDrag(WindowController windowController)
        {
            nodeEditorHelper.OnEndNodeDrag(windowController, stickyDragChildren);
            dragIsSticky = false;
            stickyDragChildren.Clear();
        }
    }
}
