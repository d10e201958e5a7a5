/*
 * Event data carrying a single TechTreeItemData entry.
 */
using JALNERO.Core.Data;
using System;

namespace JALNERO.Core.Events.Args
{
    public class EditorEventArgsTechTreeItemData : EventArgs
    {
        public TechTreeItemData techTreeItemData { get; set; }
    }
}
