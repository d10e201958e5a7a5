using UnityEngine;

namespace JALNERO.UI
{
    /// <summary>
    /// The game's shared UI helpers.
    /// </summary>
    public static class UIController
    {
        /// <summary>
        /// Clones a template (usually kept hidden) under the template's own parent, as its last
        /// child and with the template's name, and activates the clone unless asked not to. The
        /// clone keeps the template's place in that parent, so worldPositionStays gives the same
        /// placement either way.
        /// </summary>
        public static GameObject createFromTemplate(GameObject template, bool worldPositionStays = true, bool activate = true)
        {
            GameObject clone = Object.Instantiate(template, template.transform.parent, false);
            clone.name = template.name;
            if (activate)
            {
                clone.SetActive(true);
            }
            return clone;
        }

        /// <summary>
        /// As createFromTemplate, returning the clone's component of type T.
        /// </summary>
        public static T createFromTemplate<T>(GameObject template, bool worldPositionStays = true, bool activate = true) where T : Component
        {
            return createFromTemplate(template, worldPositionStays, activate).GetComponent<T>();
        }
    }
}
