/*
 * Event data carrying the ObjectiveData of one script objective.
 */
using JALNERO.Core.Data.DFScript;
using System;

namespace JALNERO.Core.Events.Args
{
    public class EditorEventArgsObjective : EventArgs
    {
        public DFScriptController.ObjectiveData objectiveData { get; set; }
    }
}
