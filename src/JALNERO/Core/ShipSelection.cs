using UnityEngine;

namespace JALNERO.Core
{
    /// <summary>Finds the unit under the pointer in the tactical space.</summary>
    public static class ShipSelection
    {
        /// <summary>The layer of the units' colliders.</summary>
        public const string unitLayer = "Units";

        private static GameObject pointerItem;

        /// <summary>Updates the unit under the pointer, looking through the main camera; false clears it.</summary>
        public static void setPointerItems(bool active)
        {
            pointerItem = null;
            Camera camera = Camera.main;
            if (!active || camera == null)
            {
                return;
            }
            RaycastHit hit;
            if (Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, float.MaxValue, LayerMask.GetMask(unitLayer)))
            {
                pointerItem = hit.collider.gameObject;
            }
        }

        /// <summary>The object hit under the pointer at the last update, or null.</summary>
        public static GameObject getPointerItem()
        {
            return pointerItem;
        }
    }
}
