using UnityEngine;

namespace JALNERO.Editors.Unity.Mission
{
    /// <summary>
    /// Just a tag for finding objects w/out having a system for them.
    /// </summary>
    public class ItemGroupParent : MonoBehaviour
    {
    }
}
