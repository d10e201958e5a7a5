using System;

namespace JALNERO.Core.DFScript.Exceptions
{
    /// <summary>A command item names a class that its command pool does not have.</summary>
    public class UnknownCommandException : Exception
    {
        public UnknownCommandException(string message) : base(message) { }
    }
}
