/*
 * Turns mouse or touch presses into Jump and Dash events for RunnerController: a press in the left
 * half jumps, one in the right half dashes, and the top fifth of the screen is ignored. The Z and
 * X keys do the same, and ToggleInput gates both.
 */
using Script.Data.Types;
using UnityEngine;
using UnityEngine.Events;

namespace Script.Logic
{
	public class RunnerInput : MonoBehaviour
	{
		public bool IsFullyEnabled
		{
			get { return jumpEnabled && dashEnabled; }
		}

		private RunnerController controller;

		private bool isDown;

		private bool dashEnabled = true;

		private bool jumpEnabled = true;

		public event UnityAction Jump;
		public event UnityAction Dash;

		private void Start ()
		{
			controller = gameObject.GetComponent<RunnerController> ();
		}

		private void Update ()
		{
			if (Input.GetKeyDown (KeyCode.A))
				controller.ToggleSuit ();

			// Outside play and tutorial pause, or while in the pit, only the suit key works.
			if ((Main.State != GameState.TutorialPause && Main.State != GameState.Play) || controller.isInPit)
				return;

			bool getDown = false;
			var screenPos = Vector2.zero;

			if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
			{
				getDown = Input.GetMouseButton(0);
				screenPos = Input.mousePosition;
			}
			else
			{
				for (int i = 0; i < Input.touchCount; i++)
				{
					getDown = Input.touchCount > 0 && Input.GetTouch(i).phase == TouchPhase.Began;
					if (getDown)
					{
						screenPos = Input.GetTouch(i).position;
						break;
					}
				}
			}
				
			// A press counts only when none was seen the previous frame, which turns a held mouse
			// button into a single click; a touch that begins on the frame right after another is
			// dropped.
			if (isDown)
			{
				isDown = getDown;
				getDown = false;
			}
			else
				isDown = getDown;
			
			if (getDown)
			{
				screenPos = new Vector2(screenPos.x / Screen.width, screenPos.y / Screen.height);

				if (screenPos.y > 0.8)
					return;

				if (screenPos.x < 0.5f)
					CallJump();
				else
					CallDash();
			}

			if (Input.GetKeyDown(KeyCode.Z))
				CallJump();

			if (Input.GetKeyDown(KeyCode.X))
				CallDash();
		}

		public void ToggleInput(bool val)
		{
			ToggleDash(val);
			ToggleJump(val);
		}

		public void ToggleDash(bool val)
		{
			dashEnabled = val;
		}

		public void ToggleJump(bool val)
		{
			jumpEnabled = val;
		}

		private void CallJump()
		{
			if(jumpEnabled)
				Jump();
		}

		private void CallDash()
		{
			if(dashEnabled)
				Dash();
		}
	}
}
