/*
 * Event data carrying the MissionTimerData of a mission timer.
 */
using JALNERO.Core.Data;
using System;

namespace JALNERO.Core.Events.Args
{
    public class EditorEventArgsTimer : EventArgs
    {
        public MissionData.MissionTimerData missionTimerData { get; set; }
    }
}
