/*
 * Event data carrying the Faction that an editor event concerns.
 */
using JALNERO.Core.Data;
using System;

namespace JALNERO.Core.Events.Args
{
    public class EditorEventArgsFaction : EventArgs
    {
        public Faction factionData { get; set; }
    }
}
