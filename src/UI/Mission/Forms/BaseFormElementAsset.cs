/*
 * Form element base carrying the editor launcher manager, whose campaign package the asset
 * selectors read.
 */
using JALNERO.Editors.UI.Launcher;
using UnityEngine;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class BaseFormElementAsset : BaseFormElement
    {


        [Header("External")]
        public EditorLauncherManager editorLauncherManager;



    }
}
