/*
 * Event data naming a port and a node reference name, plus a dropped GameObject.
 */
using System;
using UnityEngine;

namespace JALNERO.Core.Events.Args
{
    public class EditorEventArgsPort : EventArgs
    {
        public string portName { get; set; }
        public string nodeRefName { get; set; }
        public GameObject droppedItem { get; set; }
    }
}
