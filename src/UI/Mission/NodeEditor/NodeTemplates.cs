/*
 * Holds references to four node editor window templates: objective, trigger, timer and command.
 */
using JALNERO.UI.WindowTools.Window;
using UnityEngine;

namespace JALNERO.Editors.UI.Mission.NodeEditor
{
    public class NodeTemplates : MonoBehaviour
    {
        public WindowController objectiveEditorTemplate;
        public WindowController triggerEditorTemplate;
        public WindowController timerEditorTemplate;
        public WindowController commandEditorTemplate;
    }
}
