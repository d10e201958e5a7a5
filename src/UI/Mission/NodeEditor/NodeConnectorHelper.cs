/*
 * Draws and edits the connector lines between node output ports and input ports in the node
 * editor. registerEvents hooks the drag events. A drag that begins creates a temporary connector
 * from a port to an invisible mouse tracker, and each drag event moves the tracker. A drop on an
 * input adds an Output entry to the source port's data and redraws that port, and the end of the
 * drag removes the temporary connector. connectorList keeps the drawn connectors of each output
 * port, so initOutputController can rebuild one port's lines whenever its data changes.
 */
using System;
using System.Collections.Generic;
using JALNERO.Core.Data.DFScript;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.CommonFormElements.DFScript;
using JALNERO.UI.WindowTools.Connectors;
using JALNERO.UI.WindowTools.Window;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.NodeEditor
{
	public class NodeConnectorHelper
	{
		NodeEditorHelper nodeEditorHelper;
		/// <summary>
		/// Holds the temporary line that follows the mouse; null when no drag is running.
		/// </summary>
		ConnectorItem draggedConnector;
		/// <summary>
		/// Holds the lines drawn for each output port, so they can be removed before that port is
		/// drawn again.
		/// </summary>
		Dictionary<Forms.OutputPortController, List<ConnectorItem>> connectorList = new Dictionary<Forms.OutputPortController, List<ConnectorItem>>();

		/// <summary>
		/// Invisible RectTransform under the connector manager that serves as the moving end of the
		/// dragged connector.
		/// </summary>
		RectTransform mousePosition;
		Vector2 dragPosition;

		/// <summary>
		/// Set only while an existing connection is dragged away from its input; the drop handler
		/// uses it instead of the dropped item.
		/// </summary>
		Forms.OutputPortController existingConnectionBeingDragged;


		public NodeConnectorHelper(NodeEditorHelper nodeEditorHelper)
		{
			this.nodeEditorHelper = nodeEditorHelper;

			mousePosition = new GameObject("Mouse tracker", typeof(RectTransform)).transform as RectTransform;
			mousePosition.SetParent(nodeEditorHelper.nodeEditorWindow.connectorManager.transform);
		}

		public void registerEvents()
		{
			JALNERO.Service<EditorEvents>.GetInstance().NewConnectionBeginDrag += newConnectionBeginDragHandler;
			JALNERO.Service<EditorEvents>.GetInstance().ExistingConnectionBeginDrag += existingConnectionBeginDragHandler;
			JALNERO.Service<EditorEvents>.GetInstance().ConnectionDrag += connectionDragHandler;
			JALNERO.Service<EditorEvents>.GetInstance().ConnectionEndDrag += connectionEndDragHandler;
			JALNERO.Service<EditorEvents>.GetInstance().DropOnInput += connectionDropOnInputHandler;
		}

		public void unregisterEvents()
		{
			JALNERO.Service<EditorEvents>.GetInstance().NewConnectionBeginDrag -= newConnectionBeginDragHandler;
			JALNERO.Service<EditorEvents>.GetInstance().ExistingConnectionBeginDrag -= existingConnectionBeginDragHandler;
			JALNERO.Service<EditorEvents>.GetInstance().ConnectionDrag -= connectionDragHandler;
			JALNERO.Service<EditorEvents>.GetInstance().ConnectionEndDrag -= connectionEndDragHandler;
			JALNERO.Service<EditorEvents>.GetInstance().DropOnInput -= connectionDropOnInputHandler;
		}

		void newConnectionBeginDragHandler(object sender, JALNERO.Core.Events.Args.EditorEventArgsPort e)
		{
			// Removes any temporary connector left from an earlier drag before a new one is made.
			if (draggedConnector != null)
			{
				nodeEditorHelper.nodeEditorWindow.connectorManager.removeConnector(draggedConnector);
			}

			RectTransform transform = nodeEditorHelper.findEditorByRefName(e.nodeRefName).getOutputPortTransform(e.portName);
			mousePosition.position = transform.position;
			draggedConnector = nodeEditorHelper.nodeEditorWindow.connectorManager.createConnector(transform, mousePosition);

			// Clears the flag so that the drop takes its source port from the dropped object.
			existingConnectionBeingDragged = null;
        }

		void connectionEndDragHandler(object sender, JALNERO.Core.Events.Args.EditorEventArgsPort e)
		{
			if (draggedConnector != null)
			{
				nodeEditorHelper.nodeEditorWindow.connectorManager.removeConnector(draggedConnector);
				draggedConnector = null;
            }

			Debug.Log("End drag");
        }

		void connectionDragHandler(object sender, EventArgs e)
		{
			// Turns the screen mouse position into a local point of the connector manager's rect.
			// A null camera is what Unity expects for a screen-space overlay canvas.
			RectTransformUtility.ScreenPointToLocalPointInRectangle(nodeEditorHelper.nodeEditorWindow.connectorManager.transform as RectTransform, Input.mousePosition, null, out dragPosition);
			mousePosition.localPosition = dragPosition;
		}
        
		void connectionDropOnInputHandler(object sender, JALNERO.Core.Events.Args.EditorEventArgsPort e)
		{
			Debug.Log("Drop");
			Forms.OutputPortController outputPort = null;

			// A connection picked up from an input goes back to its first source, whatever object
			// is reported as dropped.
			if (existingConnectionBeingDragged != null)
			{
				outputPort = existingConnectionBeingDragged;
			}
			else if (e.droppedItem != null)
			{
				outputPort = e.droppedItem.GetComponent<Forms.OutputPortController>();
			}

			if (outputPort != null)
			{
				//Clear existing input connection (if any)
				Forms.OutputPortController existingSourcePort = findInputSource(e.nodeRefName, e.portName);
				if (existingSourcePort != null)
				{
					existingSourcePort.removeItem(e.nodeRefName, e.portName);
					initOutputController(existingSourcePort);
				}

				DFScriptController.Output newOutput = new DFScriptController.Output();
				newOutput.targetInputName = e.portName;
				newOutput.targetRefName = e.nodeRefName;
				outputPort.addItem(newOutput);
				initOutputController(outputPort);
			}
		}

		void existingConnectionBeginDragHandler(object sender, JALNERO.Core.Events.Args.EditorEventArgsPort e)
		{
			// A drag that starts on a connected input is shown as a line from the source output
			// port to the mouse.
			if (draggedConnector != null)
			{
				nodeEditorHelper.nodeEditorWindow.connectorManager.removeConnector(draggedConnector);
			}

			RectTransform transform = findInputSource(e.nodeRefName, e.portName).getPortTransform();
			mousePosition.position = transform.position;
			draggedConnector = nodeEditorHelper.nodeEditorWindow.connectorManager.createConnector(transform, mousePosition);

			// The connection is removed from the data at once and the source is redrawn, so the
			// old line goes away; the drop adds it back wherever it lands.
			existingConnectionBeingDragged = findInputSource(e.nodeRefName, e.portName);
			existingConnectionBeingDragged.removeItem(e.nodeRefName, e.portName);
			initOutputController(existingConnectionBeingDragged);
		}

		public void init()
		{
			// Clears every line, then draws the connections of each editor from its ports' data.
			nodeEditorHelper.nodeEditorWindow.connectorManager.removeAllConnectors();
			foreach (KeyValuePair<BaseEditor, WindowController> entry in nodeEditorHelper.editors)
			{
				initEditor(entry.Key);
			}
		}

		void initEditor(BaseEditor editor)
		{
			Dictionary<System.Reflection.MemberInfo, Forms.OutputPortController> outputControllers = editor.getOutputControllers();
			foreach (KeyValuePair<System.Reflection.MemberInfo, Forms.OutputPortController> entryController in outputControllers)
			{
				// Ports with no output list are skipped.
				if (entryController.Value.getValue() != null)
				{
					initOutputController(entryController.Value);
				}
			}
		}

		/// <summary>
		/// Rebuilds one output port's lines: its old connectors are removed, then one is created
		/// for each Output whose target input port is found. For example, outputs to X.in1 and to a
		/// Y that has no in2 give one line and one logged error.
		/// </summary>
		public void initOutputController(Forms.OutputPortController outputController)
		{
			List<DFScriptController.Output> outputs = outputController.getValue();

			if (!connectorList.ContainsKey(outputController))
			{
				connectorList.Add(outputController, new List<ConnectorItem>());
			}
			else
			{
				for (int i = 0; i < connectorList[outputController].Count; i++)
				{
					nodeEditorHelper.nodeEditorWindow.connectorManager.removeConnector(connectorList[outputController][i]);
				}
				connectorList[outputController].Clear();
            }


			for (int i = 0; i < outputs.Count; i++)
			{
				if(nodeEditorHelper.findEditorByRefName(outputs[i].targetRefName).getInputPortTransform(outputs[i].targetInputName) != null)
				{
					connectorList[outputController].Add(nodeEditorHelper.nodeEditorWindow.connectorManager.createConnector(outputController.point.rectTransform,
																																 nodeEditorHelper.findEditorByRefName(outputs[i].targetRefName).getInputPortTransform(outputs[i].targetInputName)));
				}
				else
				{
					Debug.LogError("Target input port '" + outputs[i].targetInputName + "' invalid for node " + outputController.nodeRefName);
				}
			}
		}

		BaseEditor findEditor(string refName)
		{
			// Linear search by the data source's refName; returns null when no editor matches.
			foreach (KeyValuePair<BaseEditor, WindowController> entry in nodeEditorHelper.editors)
			{
				if (entry.Key.dataSource.refName == refName)
				{
					return entry.Key;
				}
			}
			return null;
		}

		/// <summary>
		/// Scans the output ports of every editor and returns the first one with an Output aimed at
		/// the given node and input port, or null when none is found.
		/// </summary>
		public Forms.OutputPortController findInputSource(string inputRefName, string inputPortName)
		{
			foreach (KeyValuePair<BaseEditor, WindowController> entryEditor in nodeEditorHelper.editors)
			{
				Dictionary<System.Reflection.MemberInfo, Forms.OutputPortController> outputControllers = entryEditor.Key.getOutputControllers();
				foreach (KeyValuePair<System.Reflection.MemberInfo, Forms.OutputPortController> entryController in outputControllers)
				{
					if (entryController.Value.getValue() != null)
					{
						List<DFScriptController.Output> outputs = entryController.Value.getValue();
						for (int i = 0; i < outputs.Count; i++)
						{
							if (outputs[i].targetRefName == inputRefName && outputs[i].targetInputName == inputPortName)
							{
								return entryController.Value;
							}
						}
					}
				}
			}
			return null;
		}
	}
}
