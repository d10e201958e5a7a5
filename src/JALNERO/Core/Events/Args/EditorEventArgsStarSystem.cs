/*
 * Event data carrying the StarSystem that an editor event concerns.
 */
using JALNERO.Core.Starmap;
using System;

namespace JALNERO.Core.Events.Args
{
    public class EditorEventArgsStarSystem : EventArgs
    {
        public StarSystem starSystem { get; set; }
    }
}
