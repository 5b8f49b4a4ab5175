/*
 * Runs a hover board under the runner. Start finds the runner, skeleton and particles, stops the
 * particles and loops "idle". Fly loops "fly" with particles on; Stop reverses that and moves the
 * board under the Game object. Each frame the board stays level and destroys itself once it is
 * more than 1000 units left of the camera's visible left edge.
 */
using UnityEngine;
using Script.Logic;
using Spine.Unity;

namespace Script.Logic.powerups
{
	public class HoverBoardController : MonoBehaviour
	{
		SkeletonAnimation spine;
		public RunnerController runnerController;
		public ParticleSystem particles;

		// Use this for initialization
		void Start()
		{
			runnerController = GetComponentInParent<RunnerController>();
			spine = GetComponentInChildren<SkeletonAnimation>();

			particles = GetComponentInChildren<ParticleSystem>();
			particles.Stop();

			spine.state.SetAnimation(0, "idle", true);
		}
	
		// Update is called once per frame
		void Update()
		{
			// Resets local rotation every frame, so the board stays level whatever its parent
			// does.
			transform.localRotation = Quaternion.Euler(Vector3.zero);

			Camera camera = Camera.main;
			var cameraWidth = camera.orthographicSize * camera.aspect + 1000;
			// Example: camera x 2000, orthographic size 384 and aspect 1.5 give a width of 1576,
			// so the board is destroyed once its x falls below 424.
			if (transform.position.x - (Camera.main.transform.position.x - cameraWidth) < 0)
			{
				Destroy(gameObject);
			}

		}

		public void Fly()
		{
			spine.state.SetAnimation(0, "fly", true);
			particles.Play();
		}

		public void Stop()
		{
			particles.Stop();
			spine.state.SetAnimation(0, "idle", true);
			// Keeping the world position means the board does not jump when it leaves the runner;
			// it is then left behind until the off-screen check destroys it.
			transform.SetParent(FindObjectOfType<Game>().transform, true);
		}
	}
}
