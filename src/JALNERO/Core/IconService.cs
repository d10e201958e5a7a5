/*
 * Hands the script editor a sprite for each node kind: objective, trigger, command or timer. Each
 * overload picks a fixed path under UI/editor/nodes/ from the node kind alone. All of them go
 * through load, which caches sprites by path, so each resource is loaded at most once per service
 * instance.
 */
using System.Collections.Generic;
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;
using UnityEngine;

namespace JALNERO.Core
{
    /// <summary>The icons of the game's UI, loaded from its resources once and then kept.</summary>
    public class IconService : Service<IconService>
    {
        private const string editorNodeIconFolder = "UI/editor/nodes/";

        private readonly Dictionary<string, Sprite> icons = new Dictionary<string, Sprite>();

        /// <summary>The icon of an objective node; campaigns and missions share it.</summary>
        public Sprite getEditorNodeIcon(DFScriptController.ObjectiveData objective, DFScriptController scriptController)
        {
            return load(editorNodeIconFolder + "objective");
        }

        public Sprite getEditorNodeIcon(DFScriptController.TriggerData trigger, DFScriptController scriptController)
        {
            return load(editorNodeIconFolder + "trigger");
        }

        public Sprite getEditorNodeIcon(DFScriptController.CommandData command, DFScriptController scriptController)
        {
            return load(editorNodeIconFolder + "command");
        }

        public Sprite getEditorNodeIcon(MissionData.MissionTimerData timer)
        {
            return load(editorNodeIconFolder + "timer");
        }

        private Sprite load(string path)
        {
            Sprite icon;
            // Resources.Load gives null for a missing sprite, and that null is cached too, so a
            // missing icon is not looked up again.
            if (!icons.TryGetValue(path, out icon))
            {
                icon = Resources.Load<Sprite>(path);
                icons[path] = icon;
            }
            return icon;
        }
    }
}
