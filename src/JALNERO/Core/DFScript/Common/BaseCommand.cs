using System.Collections.Generic;
using JALNERO.Core.Attributes;

namespace JALNERO.Core.DFScript.Common
{
    /// <summary>
    /// Base of the command classes. A command class describes the fields of a command item: fields
    /// marked MapsToParameter live in the item's parameter data, the others in the item itself.
    /// </summary>
    public abstract class BaseCommand
    {
        /// <summary>Read from and written to the command item's own delay.</summary>
        [ExposeInEditor]
        public float delay;

        /// <summary>Fields of the command item that this command does not use.</summary>
        public virtual List<string> getFieldsToHide()
        {
            return new List<string>();
        }
    }
}
