/*
 * Event data carrying the TriggerData of a script trigger.
 */
using JALNERO.Core.Data.DFScript;
using System;

namespace JALNERO.Core.Events.Args
{
    public class EditorEventArgsTrigger : EventArgs
    {
        public DFScriptController.TriggerData missionTriggerData { get; set; }
    }
}
