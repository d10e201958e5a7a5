using System;
using JALNERO.Core.Data.DFScript;
using JALNERO.Core.Events.Args;
using UnityEngine;

namespace JALNERO.Core.Supervisor
{
    /// <summary>The game's event hub: each Fire method raises its event at once, on the caller's thread.</summary>
    public class GameEvents
    {
        public event EventHandler<EditorEventArgsScriptControllerData> ScriptControllerDataChange;
        public event EventHandler<GameEventArgsHighlightElement> UIEffect;

        /// <param name="commandData">the command that changed, or null when the whole script did</param>
        public void FireScriptControllerDataChange(DFScriptController scriptController, DFScriptController.CommandData commandData)
        {
            EditorEventArgsScriptControllerData args = new EditorEventArgsScriptControllerData();
            args.scriptController = scriptController;
            args.commandData = commandData;
            ScriptControllerDataChange?.Invoke(this, args);
        }

        /// <summary>Asks for an effect on a UI element, such as a pulse drawing the eye to it.</summary>
        public void FireUIEffect(GameObject element, GameEventArgsHighlightElement.HighlightType highlightType, bool active)
        {
            GameEventArgsHighlightElement args = new GameEventArgsHighlightElement();
            args.element = element;
            args.highlightType = highlightType;
            args.active = active;
            UIEffect?.Invoke(this, args);
        }
    }
}
