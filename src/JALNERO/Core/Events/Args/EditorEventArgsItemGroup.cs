/*
 * Event data carrying the ItemGroupData that an editor event concerns.
 */
using JALNERO.Core.Data;
using System;

namespace JALNERO.Core.Events.Args
{
    public class EditorEventArgsItemGroup : EventArgs
    {
        public ItemGroupData missionItemGroupData { get; set; }
    }
}
