/*
 * Button row for one editor function attribute bound to a game data object. onActivate passes both
 * to the FireEditorFunction method of the EditorEvents service, so the event's handlers receive
 * the attribute and its target.
 */
using JALNERO.Core.Attributes;
using JALNERO.Core.Data;
using JALNERO.Editors.Events;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class EditorFunctionController : MonoBehaviour
    {

        public TextMeshProUGUI functionName;

        public EditorFunctionAttribute editorFunctionAttribute;
        GameData targetObject;

        public void init(EditorFunctionAttribute attr, GameData targetObject)
        {
            functionName.text = attr.functionName;
            editorFunctionAttribute = attr;
            this.targetObject = targetObject;
        }

        public void onActivate()
        {
            Service<EditorEvents>.GetInstance().FireEditorFunction(editorFunctionAttribute, targetObject);
        }


    }
}
