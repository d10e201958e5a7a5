/*
 * Holds the outgoing connections of a node's output port as a list of DFScriptController.Output
 * and lets the user start dragging a new connection from it. setValue copies an incoming generic
 * list into that list. The add and remove methods edit the list and then fire the value-changed
 * event, even when nothing changed. Drag callbacks react to the left button only and pass the port
 * and node names to EditorEvents.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using JALNERO.Editors.UI.Mission;
using System;
using System.Collections;
using UnityEngine.EventSystems;
using JALNERO.Editors.UI;

using TMPro;
using static TMPro.TMP_Dropdown;
using JALNERO.Editors.UI.Mission.Forms;
using JALNERO.Editors.Events;
using JALNERO.Core.Data.DFScript;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class OutputPortController : BasePortController, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private List<DFScriptController.Output> data;

        public void setValue(object obj)
        {
            // Builds a List<T> for the first generic argument of obj's type from obj's elements,
            // then casts each element to Output. obj must be a generic type whose first argument
            // matches its elements. Example: a List<Output> with three entries yields a new list
            // of three, so later edits here do not touch obj.
            IList objData = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(obj.GetType().GetGenericArguments()[0]), obj);
            data = new List<DFScriptController.Output>();
            for (int i = 0; i < objData.Count; i++)
            {
                data.Add((DFScriptController.Output)objData[i]);
            }
        }

        public List<DFScriptController.Output> getValue()
        {
            return data;
        }

        public void addItem(DFScriptController.Output newOutput)
        {
            // Equal outputs are not added twice, but listeners are still notified.
            if (!data.Contains(newOutput))
            {
                data.Add(newOutput);
            }
            fireValueChangedEvent();
        }

        public void removeItem(string targetRefName, string targetPortName)
        {
            DFScriptController.Output listItem = null;
            // Removes at most one output: the last one matching both the target ref name and the
            // input name. With no match, Remove gets null and the list stays unchanged.
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].targetRefName == targetRefName)
                {
                    if (data[i].targetInputName == targetPortName)
                    {
                        listItem = data[i];
                    }
                }
            }
            data.Remove(listItem);
            fireValueChangedEvent();
        }

        public void removeItem(string targetRefName)
        {
            // Matches are collected first, because removing inside the loop would shift the
            // indexes being walked.
            List<DFScriptController.Output> itemsToRemove = new List<DFScriptController.Output>();
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].targetRefName == targetRefName)
                {
                    itemsToRemove.Add(data[i]);
                }
            }

            for (int i = 0; i < itemsToRemove.Count; i++)
            {
                data.Remove(itemsToRemove[i]);
            }
            fireValueChangedEvent();
        }

        public void removeAll()
        {
            List<DFScriptController.Output> itemsToRemove = new List<DFScriptController.Output>();
            for (int i = 0; i < data.Count; i++)
            {
                itemsToRemove.Add(data[i]);
            }

            for (int i = 0; i < itemsToRemove.Count; i++)
            {
                data.Remove(itemsToRemove[i]);
            }

            fireValueChangedEvent();
        }

        public void removeItem(DFScriptController.Output output)
        {
            if (data.Contains(output))
            {
                data.Remove(output);
            }
            fireValueChangedEvent();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                // Starting a drag on an output reports a new connection; an input port reports
                // dragging an existing one instead.
                Service<EditorEvents>.GetInstance().FireNewConnectionBeginDrag(portName, nodeRefName);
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
