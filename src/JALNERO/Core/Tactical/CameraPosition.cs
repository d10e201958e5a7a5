using UnityEngine;

namespace JALNERO.Core.Tactical
{
    /// <summary>
    /// The tactical camera: it looks at a focus point from cameraDistance away, turned by
    /// cameraFocusPointRotation (Euler angles; at first looking down at 45 degrees). The instant
    /// setters jump there; the others glide there over the next frames.
    /// </summary>
    public class CameraPosition : MonoBehaviour
    {
        public GameObject cameraFocusPoint;
        public Vector3 cameraFocusPointRotation = new Vector3(45, 0, 0);
        public float cameraDistance = 100f;
        public float minDistance = 10f;
        public float maxDistance = 1000f;
        /// <summary>The share of the remaining way covered in each frame of a glide.</summary>
        public float glide = 0.2f;

        private Vector3 targetPosition;
        private float targetDistance;

        private void Awake()
        {
            if (cameraFocusPoint == null)
            {
                cameraFocusPoint = new GameObject("Camera focus point");
            }
            targetPosition = cameraFocusPoint.transform.position;
            targetDistance = cameraDistance;
            place();
        }

        private void Update()
        {
            cameraFocusPoint.transform.position = Vector3.Lerp(cameraFocusPoint.transform.position, targetPosition, glide);
            cameraDistance = Mathf.Lerp(cameraDistance, targetDistance, glide);
            place();
        }

        public void setCameraPosition(Vector3 position)
        {
            targetPosition = position;
        }

        /// <summary>0 is the closest distance, 1 the farthest.</summary>
        public void setCameraDistanceByFraction(float fraction)
        {
            targetDistance = Mathf.Lerp(minDistance, maxDistance, fraction);
        }

        public void setCameraPositionInstant(Vector3 position)
        {
            targetPosition = position;
            cameraFocusPoint.transform.position = position;
            place();
        }

        public void setCameraRotationInstant(Vector3 rotation)
        {
            cameraFocusPointRotation = rotation;
            place();
        }

        public void setCameraDistanceInstant(float distance)
        {
            targetDistance = distance;
            cameraDistance = distance;
            place();
        }

        private void place()
        {
            Quaternion rotation = Quaternion.Euler(cameraFocusPointRotation);
            cameraFocusPoint.transform.rotation = rotation;
            transform.rotation = rotation;
            transform.position = cameraFocusPoint.transform.position + rotation * new Vector3(0, 0, -cameraDistance);
        }
    }
}
