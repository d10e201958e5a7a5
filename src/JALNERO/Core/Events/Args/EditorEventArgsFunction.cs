/*
 * Event data pairing an EditorFunctionAttribute with a target GameData object, both set by the
 * sender.
 */
using JALNERO.Core.Attributes;
using JALNERO.Core.Data;
using System;

namespace JALNERO.Core.Events.Args
{
    public class EditorEventArgsFunction : EventArgs
    {
        public EditorFunctionAttribute attr { get; set; }
        public GameData targetObject { get; set; }
    }
}
