/*
 * Event data carrying the CommandData of one script command.
 */
using JALNERO.Core.Data.DFScript;
using System;

namespace JALNERO.Core.Events.Args
{
    public class EditorEventArgsCommand : EventArgs
    {
        public DFScriptController.CommandData commandData { get; set; }
    }
}
