/*
 * Event data carrying an error message and the Exception behind it.
 */
using System;

namespace JALNERO.Core.Events.Args
{
    public class EditorEventArgsException : EventArgs
    {
        public string message { get; set; }
        public Exception e { get; set; }
    }
}
