/*
 * Drives one runner through a two-sided level: each PerformUpdate call moves it right at speed,
 * then keeps it on its current path, applies gravity while it falls, or eases it toward the middle
 * while it floats. Jump flips which side gravity pulls toward, Dash tweens speed up and back down,
 * and Land picks the path to follow from the surface hit and the upside-down flag. Enemy and pit
 * deaths either raise events or, with an extra life, pass through Revive, StartFloating,
 * OnReviveEnd and ResetValsAfterRevive, each started by the previous step's animation or timer.
 * Heights from the Game are positive downward and -1 means no surface, so they are negated into
 * world y.
 */
using DG.Tweening;
using Script;
using Script.Data;
using static Script.Data.Configurations;
using Script.Data.Types;
using Script.Gui;
using Script.Logic;
using Script.Logic.items;
using Script.View;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Script.Logic
{
	public class RunnerController : MonoBehaviour
	{
		/// <summary>
		/// Margin beyond the top (y 0) and the bottom (y -GameHeight) past which a falling runner
		/// with no landing starts falling into the pit; it is also the inset used for Platform
		/// landings where no surface exists.
		/// </summary>
		private const float VERTICAL_DEAD_ZONE = 10f;
		/// <summary>
		/// Further margin that a runner already in the pit must pass before the pit fall ends in
		/// FallToPit.
		/// </summary>
		private const float VERTICAL_PIT_DEATH = 250f;
		/// <summary>
		/// Used here only to offset the platform-height gizmo sideways.
		/// </summary>
		private const float PLATFORM_MIN_HEIGHT = 10f;
		/// <summary>
		/// Seconds after an enemy kill before the runner is revived or the killed event is raised.
		/// </summary>
		private const float TIME_TILL_RESPONSE_AFTER_DEATH = 1.5f;

		public float dashCooldown;
		public bool isDisabled;
		public float jumpSpeed;
		public float height;
		public float platformHeight;
		public bool isGodMode;

		/// <summary>
		/// Distance from the pivot to the contact point that CheckLanding tests; the Platform
		/// powerup swaps in platformHeight.
		/// </summary>
		public float CurrentHeight
		{
			get
			{
				if (powerupController.activePowerup == PowerupType.Platform)
					return platformHeight;
				return height;
			}
		}

		public RunnerPowerupController powerupController { get; private set; }
		public float speed { get; private set; }
		public bool isFalling { get; private set; }
		public bool isDashing { get; private set; }
		public bool isUpsideDown { get; private set; }
		public bool isOnMiddle { get; private set; }
		public bool isInPit { get; private set; }
		/// <summary>
		/// Set by a dash started mid-air and cleared in Land, which limits the runner to one air
		/// dash per fall.
		/// </summary>
		public bool isDashedThroughJump { get; private set; }
		/// <summary>
		/// Set when a jump cancels a dash; while it is set, further jumps are allowed mid-fall
		/// until the next Dash clears it.
		/// </summary>
		public bool isJumpedThroughDash { get; private set; }
		public string currentPath { get; private set; }
		public float rotationMax = 20f;
		public float rotationWidth = 20f;
		public float rotationSpeed = 10f;

		public RunnerInput input;

		private bool isAlive = true;
		private bool isCaptured;
		private RunnerAnimation animationController;
		/// <summary>
		/// Seconds the death tween takes to bring speed to zero, per enemy type; 0 stops the runner
		/// at once and starts the camera slingshot. KillWith needs the enemy's type to be a key
		/// here, or the lookup throws.
		/// </summary>
		private Dictionary<EnemyType, float> deathTimeDictionary;
		[SerializeField] private Vector3 velocity = new Vector3();
		private bool isFloating;
		private bool isFloatingTransition;
		private float targetRotation;
		private float targetSpeed;
		private Collider2D boxCollider;
		public Transform textPosition;
		/// <summary>
		/// Starting far in the past lets the first dash pass the cooldown check; Jump resets it the
		/// same way.
		/// </summary>
		private float lastDashTime = int.MinValue;
		private float currentDashTime;
		private float normalSpeed;
		private Game game;
		private Tween dashTween;
		private Tween deathSpeedTween;
		private bool isSuitToggledOff;

		/// <summary>
		/// The setter writes both speed and targetSpeed, so the two differ only when speed is
		/// written directly, as by the death tween, floating or ResetSpeed.
		/// </summary>
		public float TargetSpeed
		{
			get
			{
				return targetSpeed;
			}
			set
			{
				speed = value;
				targetSpeed = value;
			}
		}
		public bool IsAlive { get { return isAlive; } }

		/// <summary>
		/// If the runner is at normal speed and not on the Platform powerup, a new value applies at
		/// once; otherwise StopDash or platform removal picks it up later. Example: normal speed
		/// 300, dashing, set to 350: the dash tween still ends at 300, then StopDash sets 350.
		/// </summary>
		public float NormalSpeed
		{
			get
			{
				return normalSpeed;
			}
			set
			{
				if (TargetSpeed == normalSpeed && powerupController.activePowerup != PowerupType.Platform)
					TargetSpeed = value;
				normalSpeed = value;
			}
		}

		public Segment currentSegment { get; private set; }
		public Region currentRegion { get; private set; }
		public event UnityAction<RunnerController> switchedRegion;
		public event UnityAction<RunnerController> fallingToPit;
		public event UnityAction<RunnerController> fellToPit;
		public event UnityAction<RunnerController> killedByPit;
		public event UnityAction<RunnerController> leftPit;
		public event UnityAction<RunnerController> jumping;
		public event UnityAction<RunnerController> falling;
		public event UnityAction<RunnerController> landed;
		public event UnityAction<RunnerController> dashing;
		public event UnityAction<RunnerController> dashed;
		public event UnityAction<RunnerController, Enemy> killedAnimation;
		public event UnityAction<RunnerController, Enemy> hit;
		public event UnityAction<RunnerController, Enemy> killed;
		public event UnityAction<RunnerController> activatedPowerup;
		public event UnityAction<RunnerController> deactivatedPowerup;

		private void Awake()
		{
			powerupController = GetComponent<RunnerPowerupController>();
			boxCollider = GetComponent<Collider2D>();
			textPosition = transform.Find("ScoreTextPosition");
			input = GetComponent<RunnerInput>();
		}

		/// <summary>
		/// Resets the run state, subscribes Jump and Dash to the input events, and snaps the runner
		/// onto the bottom path through Land, which needs game to have been found first.
		/// </summary>
		private void Start()
		{
			game = FindObjectOfType<Game>();
			dashCooldown = Constants.dashCooldown;
			animationController = GetComponent<RunnerAnimation>();

			isFalling = false;
			currentPath = SurfaceType.BOTTOM;
			isUpsideDown = false;
			isOnMiddle = false;
			normalSpeed = Constants.runXSpeed;
			TargetSpeed = normalSpeed;
			speed = normalSpeed;

			deathTimeDictionary = new Dictionary<EnemyType, float>{
				{EnemyType.GENERAL, 3.5f},
				{EnemyType.FIRE, 3.5f},
				{EnemyType.NORMAL_SURFACE_BEAST_FIRE, 3.5f},
				{EnemyType.NORMAL_SURFACE_BEAST_ICE, 3.5f},
				{EnemyType.ROCKET, 3.5f},
				{EnemyType.JELLY_BEAST, 0f},
				{EnemyType.CAGE_BEAST, 0f},
				{EnemyType.ELECTRIC_BEAST, 0f}
			};


			input.Dash += Dash;
			input.Jump += Jump;

			Land(SurfaceType.BOTTOM);
		}

		private void OnDrawGizmosSelected()
		{
			Gizmos.color = Color.blue;
			Gizmos.DrawLine(transform.position, transform.position + Vector3.up * height);

			Gizmos.color = new Color(0f / 255f, 255f / 255f, 247 / 255f);
			Gizmos.DrawLine(transform.position + Vector3.left * PLATFORM_MIN_HEIGHT, transform.position + Vector3.left * PLATFORM_MIN_HEIGHT + Vector3.up * platformHeight);
		}

		/// <summary>
		/// Does nothing while captured, and in the pit only vertical motion continues. During a
		/// floating transition the runner keeps moving forward with no vertical handling, and while
		/// floating the rotation is left as it is. Motion is scaled by Time.deltaTime.
		/// </summary>
		public void PerformUpdate(float deltaTime)
		{
			if (isCaptured)
				return;

			if (!isInPit)
			{
				MoveHorizontaly();
				UpdatePlayerData();
			}

			if (isFloatingTransition)
				return;

			if (isFloating)
			{
				PositionRunnerInCenter();
				return;
			}
			else
			{
				if (isFalling)
					HandleFall();
				else
					PositionRunnerOnPath();
			}
			SetRotation();
		}

		/// <summary>
		/// Mid-air jumps are blocked unless the Platform powerup is on, a dash is running, or an
		/// earlier jump cancelled a dash. Each jump inverts isUpsideDown and launches toward the
		/// new side: upside down means positive y, toward the top at y 0. Resetting lastDashTime
		/// lets a dash follow right away.
		/// </summary>
		public void Jump()
		{
			if (isDisabled || (isFalling && powerupController.activePowerup != PowerupType.Platform && !isDashing && !isJumpedThroughDash) || !isAlive)
				return;
			if (isFloatingTransition || isFloating)
				return;

			if (isDashing)
			{
				StopDash();
				isJumpedThroughDash = true;
			}

			lastDashTime = int.MinValue;
			isFalling = true;
			isUpsideDown = !isUpsideDown;
			velocity = new Vector3(0, jumpSpeed * (isUpsideDown ? 1 : -1), 0);
			animationController.PlayJump();
			Main.soundsManager.PlayEffect(SoundType.Jump);
			Main.playerData.Jumps++;
			if (jumping != null)
				jumping(this);
		}

		/// <summary>
		/// The guard allows one air dash per fall, blocks dashing on the Platform powerup, and
		/// enforces dashCooldown counted from the last StopDash. Speed jumps to dashSpeed and eases
		/// back to the NormalSpeed value read at this moment, on an InQuint curve that stays high
		/// until near the end; completion calls StopDash.
		/// </summary>
		public void Dash()
		{
			if (isDashing || isInPit || isDisabled || isFloating || isFloatingTransition  || !isAlive || (isFalling && isDashedThroughJump) || powerupController.activePowerup == PowerupType.Platform || (Time.time - lastDashTime < dashCooldown) || (Main.CurrentGame.GameTime - Main.CurrentGame.startTime < 0f))
				return;

			if (isFalling)
				isDashedThroughJump = true;

			isDashing = true;
			isJumpedThroughDash = false;
			if (powerupController.activePowerup == PowerupType.PowerSuit)
				currentDashTime = Constants.powerups.powerSuit.dashTime;
			else
				currentDashTime = Constants.dashTime;
			TargetSpeed = Constants.dashSpeed;
			dashTween = DOTween.To(() => TargetSpeed, value => TargetSpeed = value, NormalSpeed, currentDashTime).SetEase(Ease.InQuint).SetId(TweenId.GameItems).OnComplete(() => StopDash());
			animationController.PlayDashStart();
			if (dashing != null)
				dashing(this);
		}

		/// <summary>
		/// Returns early when not dashing, so the tween's OnComplete and an earlier cancel from
		/// Jump or the Platform powerup don't both run it. Stamping lastDashTime starts the
		/// cooldown.
		/// </summary>
		public void StopDash()
		{
			if (!isDashing)
				return;

			TargetSpeed = NormalSpeed;
			isDashing = false;
			lastDashTime = Time.time;

			if (dashTween != null)
				dashTween.Kill();

			animationController.PlayDashEnd();
			if (dashed != null)
				dashed(this);
		}

		public void OnPowerupDeactivated()
		{
			animationController.OnPowerupDeactivation();
		}

		/// <summary>
		/// An active PowerSuit absorbs the hit by being removed; god mode and floating ignore it;
		/// otherwise the hit event is raised and its subscribers decide what follows.
		/// </summary>
		public void HitWith(Enemy enemy)
		{
			if (!isAlive)
				return;

			if (powerupController.activePowerup == PowerupType.PowerSuit)
			{
				powerupController.DeactivatePowerup();
				return;
			}

			if (isGodMode)
				return;

			if (isFloating || isFloatingTransition)
				return;

			if (hit != null)
				hit(this, enemy);
		}

		/// <summary>
		/// Being caught by a JellyBeast or PatrolBeast freezes PerformUpdate completely. Speed
		/// decays to zero over the enemy's death time, and after TIME_TILL_RESPONSE_AFTER_DEATH the
		/// extra life either revives the runner or killed is raised. Pausing is possible during
		/// this only while an extra life is held.
		/// </summary>
		public void KillWith(Enemy enemy)
		{
			if (!isAlive)
				return;

			isCaptured = enemy is JellyBeast || enemy is PatrolBeast;

			SetAlive(false);

			powerupController.DeactivatePowerup();

			float timeTillResponse = deathTimeDictionary[enemy.enemyType];
			animationController.PlayDeath(enemy);

			if (timeTillResponse == 0f)
			{
				Main.CurrentGame.StartCameraSlingShot(() =>
				{
					Debug.Log("A");
				});
			}
			Main.IsPausePossible = powerupController.isExtraLife;
			// Changes the global default ease, which the DOVirtual.Float below then uses.
			DOTween.defaultEaseType = Ease.OutExpo;
			// Kept so that Revive can stop the slowdown when an extra life fires before the tween
			// ends.
			deathSpeedTween = DOVirtual.Float(speed, 0, timeTillResponse, x => speed = x).SetId(TweenId.GameItems);
			DOVirtual.DelayedCall(TIME_TILL_RESPONSE_AFTER_DEATH, () =>
			{
				if (powerupController.isExtraLife)
				{
					PrepareForRevive(enemy);
					Revive();
				}
				else
					if (killed != null)
					killed(this, enemy);
			});
		}

		/// <summary>
		/// Locks input for the revive sequence; OnReviveEnd turns it back on.
		/// </summary>
		private void PrepareForRevive(Enemy enemy)
		{
			input.ToggleInput(false);

			if (enemy is JellyBeast)
				(enemy as JellyBeast).ClearTallezo();
		}

		/// <summary>
		/// Unlike KillWith, this clears isAlive without SetAlive, leaves isDisabled as it is, and
		/// revives at once with no delay.
		/// </summary>
		public void KillWithPit()
		{
			if (!isAlive)
				return;
			isAlive = false;
			DOTween.defaultEaseType = Ease.OutExpo;
			Main.IsPausePossible = powerupController.isExtraLife;
			if (powerupController.isExtraLife)
				Revive();
			else if (killedByPit != null)
				killedByPit(this);
		}

		public void ResetSpeed()
		{
			speed = NormalSpeed;
		}

		/// <summary>
		/// Consumes the extra life, clears the death and pit state, and sets isFloatingTransition
		/// so that PerformUpdate skips vertical logic until the revive animation calls
		/// StartFloating.
		/// </summary>
		public void Revive()
		{
			if (deathSpeedTween != null)
				deathSpeedTween.Kill();
			Main.IsPausePossible = true;
			FindObjectOfType<MainCameraController>().target = this;
			powerupController.DeactivateExtraLife();
			isAlive = true;
			isCaptured = false;
			isDisabled = false;
			isFalling = false;
			isInPit = false;
			isFloatingTransition = true;
			powerupController.DeactivatePowerup();
			animationController.PlayRevive(StartFloating);
		}

		/// <summary>
		/// Tests the middle surface first, then the outer surface that gravity pulls toward, using
		/// where velocity would carry the runner this frame. The middle surface counts only when
		/// approached from its own side. Example, not upside down, bottom height 600 (world -600),
		/// CurrentHeight 40: a future y of -565 gives -605 &lt;= -600, so BOTTOM is returned.
		/// </summary>
		private string CheckLanding()
		{
			float pos = transform.position.x;
			Vector3 futurePosition = transform.position + velocity * Time.deltaTime;

			bool landing = false;
			string surface = (isUpsideDown) ? SurfaceType.BOTTOM_MIDDLE : SurfaceType.TOP_MIDDLE;
			float y = game.GetYAtX(pos, surface);
			if (y != -1)
			{
				y *= -1f;

				if (isUpsideDown)
					landing = (futurePosition.y + CurrentHeight >= y && transform.position.y < y);
				else
					landing = (futurePosition.y - CurrentHeight <= y && transform.position.y > y);

				if (landing)
					return surface;
			}

			surface = (isUpsideDown) ? SurfaceType.TOP : SurfaceType.BOTTOM;
			y = game.GetYAtX(pos, surface);
			if (y != -1)
			{
				y *= -1f;

				if (isUpsideDown)
					landing = futurePosition.y + CurrentHeight >= y;
				else
					landing = futurePosition.y - CurrentHeight <= y;
			}
			else if (powerupController.activePowerup == PowerupType.Platform)
			{
				if (isUpsideDown)
				{
					landing = futurePosition.y + CurrentHeight >= -VERTICAL_DEAD_ZONE;
				}
				else
				{
					landing = futurePosition.y - CurrentHeight <= (-game.GameHeight) + VERTICAL_DEAD_ZONE;
				}
			}

			if (landing)
				return surface;

			return SurfaceType.NONE;
		}

		/// <summary>
		/// Tilts the runner to the path's slope measured over rotationWidth on either side, clamped
		/// to rotationMax and lerped; in the air the target is 0, so the runner levels out.
		/// </summary>
		private void SetRotation()
		{
			if (isFalling)
				targetRotation = 0f;
			else
				targetRotation = game.GetAngle(transform.position.x - rotationWidth, transform.position.x + rotationWidth, currentPath);

			float newRot = Mathf.Clamp(targetRotation, -rotationMax, rotationMax);
			Quaternion quaternion = Quaternion.Euler(Vector3.back * newRot);
			transform.rotation = Quaternion.Lerp(transform.rotation, quaternion, Time.deltaTime * rotationSpeed);
		}

		/// <summary>
		/// A dash holds the runner at its height by zeroing velocity; otherwise gravity accelerates
		/// it toward the side it faces. With no landing, leaving the band from y VERTICAL_DEAD_ZONE
		/// down to -(GameHeight + VERTICAL_DEAD_ZONE) starts the pit fall, and passing
		/// VERTICAL_PIT_DEATH ends it.
		/// </summary>
		private void HandleFall()
		{
			if (isDashing)
				velocity = Vector3.zero;
			else
				velocity = velocity + (new Vector3(0, (isUpsideDown) ? game.gravity : -game.gravity, 0) * Time.deltaTime);

			if (isInPit)
			{
				if (transform.position.y > VERTICAL_PIT_DEATH || transform.position.y < -(game.GameHeight + VERTICAL_PIT_DEATH))
				{
					FallToPit();
				}
				else
				{
					UpdateYPosition();
				}
			}
			else
			{
				string surface = CheckLanding();
				if (surface == SurfaceType.NONE)
				{
					if (transform.position.y > VERTICAL_DEAD_ZONE || transform.position.y < -(game.GameHeight + VERTICAL_DEAD_ZONE))
					{
						FallingToPit();
					}
					else
					{
						UpdateYPosition();
					}
				}
				else
				{
					Land(surface);
				}
			}
		}

		/// <summary>
		/// Snaps y to the current path. With no surface beneath, the runner starts falling, except
		/// that on the Platform powerup, off a middle path, it is held VERTICAL_DEAD_ZONE inside
		/// the screen edge.
		/// </summary>
		private void PositionRunnerOnPath()
		{
			float currentYpos = GetLandingPosition(currentPath);

			if (currentYpos == -1)
			{
				if (!isOnMiddle && powerupController.activePowerup == PowerupType.Platform)
				{
					if (isUpsideDown)
						currentYpos = VERTICAL_DEAD_ZONE;
					else
						currentYpos = game.GameHeight - VERTICAL_DEAD_ZONE;
				}
				else
				{
					Fall();
					return;
				}
			}

			Vector3 pos = transform.position;
			if (isUpsideDown)
				pos.y = -currentYpos;
			else
				pos.y = -currentYpos;

			transform.position = pos;
		}

		public float GetLandingPosition(string path)
		{
			return game.GetYAtX(transform.position.x, path);
		}

		/// <summary>
		/// Moves a tenth of the remaining gap per call toward the middle height 200 units ahead, so
		/// it closes fast and then slows; a gap of 50 moves 5 on this call and 4.5 on the next.
		/// </summary>
		private void PositionRunnerInCenter()
		{
			Vector3 pos = transform.position;
			Vector3 lookAhead = new Vector3(200, 0, 0);
			float targetHeight = GetMiddleAt(transform.position + lookAhead);

			pos.y = targetHeight;

			Vector3 diff = pos - transform.position;

			transform.position += diff * 0.1f;
		}

		/// <summary>
		/// Advances x, refreshes the segment, and raises switchedRegion whenever the segment's
		/// region differs from the stored one.
		/// </summary>
		private void MoveHorizontaly()
		{
			transform.position += new Vector3(speed * Time.deltaTime, 0, 0);
			currentSegment = game.GetSegmentAtX(transform.position.x);

			if (currentRegion != currentSegment.ParentRegion)
			{
				currentRegion = currentSegment.ParentRegion;

				if (switchedRegion != null)
					switchedRegion(this);
			}
		}

		/// <summary>
		/// Counts currentDashTime down and calls StopDash once it runs out; StopDash's guard keeps
		/// this from clashing with the tween's completion.
		/// </summary>
		private void HandleDash()
		{
			if (isDashing)
			{
				currentDashTime -= Time.deltaTime;
				if (currentDashTime <= 0)
				{
					StopDash();
				}
			}
		}

		/// <summary>
		/// Maps the surface hit to the path to follow: upside down, a middle surface means its
		/// underside BOTTOM_MIDDLE and anything else means TOP; right side up, it means TOP_MIDDLE
		/// or BOTTOM. Clearing isDashedThroughJump re-enables the air dash.
		/// </summary>
		private void Land(string surface)
		{
			isOnMiddle = SurfaceType.IsMiddle(surface);

			if (isUpsideDown)
			{
				if (isOnMiddle)
					currentPath = SurfaceType.BOTTOM_MIDDLE;
				else
					currentPath = SurfaceType.TOP;
			}
			else
			{
				if (isOnMiddle)
					currentPath = SurfaceType.TOP_MIDDLE;
				else
					currentPath = SurfaceType.BOTTOM;
			}

			velocity = Vector3.zero;

			isDashedThroughJump = false;
			isFalling = false;
			PositionRunnerOnPath();
			SetUpsideDown(isUpsideDown);
			transform.localScale = new Vector3(1, (isUpsideDown) ? -1 : 1, 1);
			animationController.PlayLanded();

			if (landed != null)
				landed(this);
		}

		/// <summary>
		/// Stops horizontal motion and sets isInPit, after which PerformUpdate only moves the
		/// runner vertically and Dash is refused.
		/// </summary>
		private void FallingToPit()
		{
			speed = targetSpeed = 0f;
			isInPit = true;

			if (fallingToPit != null)
				fallingToPit(this);
		}

		private void FallToPit()
		{
			animationController.PlayDeathByPit();

			if (fellToPit != null)
			{
				fellToPit(this);
			}
		}

		private void UpdateYPosition()
		{
			transform.position += velocity * Time.deltaTime;
		}

		/// <summary>
		/// Starts a fall from rest when the path runs out beneath the runner.
		/// </summary>
		private void Fall()
		{
			isFalling = true;
			velocity = Vector3.zero;

			if (falling != null)
				falling(this);
		}

		private void UpdatePlayerData()
		{
			Main.playerData.CurrentRunDistance += Constants.pixelToDistanceRatio * speed * Time.deltaTime;
		}

		/// <summary>
		/// Removes the float magnet and slows the runner to a stop over 1 s. It then restores
		/// input, faces the runner right side up and plays the revive-end animation, which calls
		/// ResetValsAfterRevive.
		/// </summary>
		private void OnReviveEnd()
		{
			powerupController.StopExtraLife();
			DOVirtual.Float(speed, 0, 1, x => speed = x).OnComplete(() => { isUpsideDown = false; input.ToggleInput(true); isFloatingTransition = true; animationController.PlayReviveEnd(ResetValsAfterRevive); });
		}

		/// <summary>
		/// Lands on top of the middle surface when one exists at this x, otherwise on the bottom.
		/// </summary>
		public void ResetValsAfterRevive()
		{
			ResetSpeed();
			SetAlive(true);
			isFloating = false;
			isFloatingTransition = false;
			float possiblePosition = GetLandingPosition(SurfaceType.TOP_MIDDLE);
			if (possiblePosition == -1)
				Land(SurfaceType.BOTTOM);
			else Land(SurfaceType.TOP_MIDDLE);
		}

		/// <summary>
		/// Picks where the float ends: the point reached at NormalSpeed after the extra-life
		/// duration, pushed out one second at a time until both top and bottom surfaces exist
		/// there. Example: speed 300 and 5 s give x + 1500; if that lies over a gap, 6 s gives x +
		/// 1800. Enemies at that x are removed, and OnReviveEnd is scheduled after the chosen
		/// duration.
		/// </summary>
		public void StartFloating()
		{
			isFloating = true;
			isFloatingTransition = false;
			speed = NormalSpeed;

			float duration = Constants.powerups.extraLife.duration;
			float distance = duration * speed;
			float x = transform.position.x + distance;
			while (game.GetYAtX(x, SurfaceType.BOTTOM) == -1 || game.GetYAtX(x, SurfaceType.TOP) == -1)
			{
				duration += 1f;
				distance = duration * speed;
				x = transform.position.x + distance;
			}
			game.RemoveEnemiesAt(x);

			powerupController.StartExtraLife();

			Main.DelayedCall(duration, () => { OnReviveEnd(); });
		}

		public void SetUpsideDown(bool upsideDown)
		{
			isUpsideDown = upsideDown;
			transform.localScale = new Vector3(1, (upsideDown) ? -1 : 1, 1);
		}

		public void SetPath(string pathType)
		{
			currentPath = pathType;
		}

		public float GetMiddleAt(Vector3 position)
		{
			return game.GetMiddleAt(position);
		}

		/// <summary>
		/// Ties isDisabled to death, which blocks Jump and Dash.
		/// </summary>
		private void SetAlive(bool value)
		{
			isAlive = value;
			isDisabled = !value;
		}

		/// <summary>
		/// isSuitToggledOff starts false, so the first call removes the PowerSuit and the next call
		/// adds it back.
		/// </summary>
		public void ToggleSuit()
		{
			if (isSuitToggledOff)
				powerupController.ActivatePowerup(PowerupType.PowerSuit);
			else
				powerupController.DeactivatePowerup(PowerupType.PowerSuit);
			isSuitToggledOff = !isSuitToggledOff;
		}
	}

}
