/*
 * Event data pairing a DFScriptController with a CommandData; checkSpawns starts true unless the
 * sender clears it.
 */
using JALNERO.Core.Data.DFScript;
using System;

namespace JALNERO.Core.Events.Args
{
    public class EditorEventArgsScriptControllerData : EventArgs
    {
        public DFScriptController scriptController { get; set; }
        public DFScriptController.CommandData commandData { get; set; }
        public bool checkSpawns = true;
    }
}
