/*
 * Asks Game to add a region background when the camera's left edge scrolls past this wall's x plus
 * an offset, then stops checking.
 */
using UnityEngine;
using Script.View;

namespace Script.Logic
{
    public class BetweenWall : MonoBehaviour
    {
        public float pointOfExchange = 0;
        private MainCameraController mainCamera;

        void Start()
        {
            mainCamera = Object.FindObjectOfType<MainCameraController>();
        }

        // Update is called once per frame
        void Update()
        {
            // For example, a wall at x 10 with offset 2 fires once LeftPosition exceeds 12.
            if (mainCamera.LeftPosition > transform.position.x + pointOfExchange)
            {
                // Disabling the component stops later Update calls, so the background is not
                // requested again.
                this.enabled = false;
                Object.FindObjectOfType<Game>().AddRegionBackground();
            }
        }

        void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawLine(transform.position +new Vector3(pointOfExchange, 0, 0),
                            transform.position +new Vector3(pointOfExchange, -1024, 0));
        }
    }
}
