using System;
using UnityEngine;

namespace JALNERO.Core.Events.Args
{
    /// <summary>An effect asked for on a UI element.</summary>
    public class GameEventArgsHighlightElement : EventArgs
    {
        public enum HighlightType
        {
            /// <summary>The element swells and shrinks back once.</summary>
            PULSE
        }

        public GameObject element { get; set; }
        public HighlightType highlightType { get; set; }
        /// <summary>True to start the effect, false to stop it.</summary>
        public bool active { get; set; }
    }
}
