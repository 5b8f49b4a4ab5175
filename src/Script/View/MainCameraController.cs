/*
 * Moves the camera along x after each frame's updates to follow the runner, and gives the visible
 * left and right world edges.
 */
using Script.Logic;
using UnityEngine;

namespace Script.View
{
    /// <summary>
    /// Keeps the runner at offsetX left of the camera's centre while there is a target.
    /// </summary>
    public class MainCameraController : MonoBehaviour
    {
        public RunnerController target;
        public float offsetX = 500f;
        private Camera cameraComponent;

        public float LeftPosition
        {
            // Half the visible width is orthographic size times aspect: size 540 at 16/9 gives
            // 960, so the edges are 960 either side.
            get { return transform.position.x - cameraComponent.orthographicSize * cameraComponent.aspect; }
        }

        public float RightPosition
        {
            get { return transform.position.x + cameraComponent.orthographicSize * cameraComponent.aspect; }
        }

        void Awake()
        {
            // Both edge properties read this cached camera, so they need Awake first.
            cameraComponent = GetComponent<Camera>();
        }

        void LateUpdate()
        {
            if (target != null)
            {
                var position = transform.position;
                // Only x follows the runner; y and z keep their values.
                position.x = target.transform.position.x + offsetX;
                transform.position = position;
            }
        }
    }
}
