using UnityEngine;

namespace JALNERO.UI
{
    /// <summary>
    /// Watches the pointer over the object it is added to (the full-screen blocker of an open
    /// dropdown): moved tells whether the pointer moved during the last frame.
    /// </summary>
    public class MouseDetector : MonoBehaviour
    {
        public bool moved { get; private set; }

        private Vector3 lastPosition;

        private void Start()
        {
            lastPosition = Input.mousePosition;
        }

        private void Update()
        {
            moved = Input.mousePosition != lastPosition;
            lastPosition = Input.mousePosition;
        }
    }
}
