/*
 * TMP_Dropdown variant that adds a MouseDetector component to the blocker the dropdown creates
 * behind its open list.
 */
using UnityEngine;
using TMPro;
using JALNERO.UI;

namespace JALNERO.Editors.UI.CommonFormElements.Replacements {
    public class GBDropdown : TMP_Dropdown {

        protected override GameObject CreateBlocker(Canvas rootCanvas) {
            var blocker = base.CreateBlocker(rootCanvas);
            blocker.AddComponent<MouseDetector>();
            return blocker;
        }
    }
}
