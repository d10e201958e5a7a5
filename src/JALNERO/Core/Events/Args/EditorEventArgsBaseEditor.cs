/*
 * Event data carrying the BaseEditor instance that an editor event concerns.
 */
using JALNERO.Editors.UI.CommonFormElements.DFScript;
using System;

namespace JALNERO.Core.Events.Args
{
    public class EditorEventArgsBaseEditor : EventArgs
    {
        public BaseEditor editor { get; set; }
    }
}
