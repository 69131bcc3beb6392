/*
 * Turns player input into ship motion each physics step. It reads stick axes and mouse drags,
 * applies a dead zone and optional target assist, and turns the facing toward the aim or move
 * direction. It then integrates velocity with acceleration, speed caps and idle deceleration, and
 * writes the result to the Rigidbody2D. The ship or escapePod settings are chosen each step by
 * PlayerShip.IsPod. Outside the GamePlay state the body is frozen and its sounds stopped, and the
 * read-only properties report the last FixedUpdate.
 */
using System.Collections.Generic;
using UnityEngine;



public class PlayerShipMovement : MonoBehaviour
{
	/// <summary>
	/// One tuning set per hull. Accelerations are per second, and turnResponsiveness is the share
	/// of the turn toward the move direction done per second, so it belongs in 0 to 1.
	/// </summary>
	[System.Serializable]
	public class ShipMovementSettings
	{
		[SerializeField]
		public float maxSpeed;

		[SerializeField]
		public float acceleration;

		[SerializeField]
		public float turnResponsiveness;

		[SerializeField]
		public float boostMaxSpeed;

		[SerializeField]
		public float boostAccel;

		[SerializeField]
		public float boostAngleDeg;

		[SerializeField]
		public float overSpeedDeceleration;

		[SerializeField]
		public float speedLowerBounds;
	}


	// Variables
	public const float ShootTurnSpeed = 999999.0f;

    Vector3 m_tiltRange = new Vector3(45.0f, 45.0f, 45.0f);
	public const float TargetAssistRadius = 20.0f;
	public const float TargetAssistMobileInitAngle = 20.0f;	// 0 - 180

	[SerializeField]
	private AudioClip m_moveSoundEffect;

	[SerializeField]
	private AudioClip m_boostSoundEffect;

	[SerializeField]
	private AudioClip m_boostOneShotSoundEffect;

	public bool m_allowBoost;
	
	[SerializeField]
	public ShipMovementSettings ship;

	[SerializeField]
	public ShipMovementSettings escapePod;


	// Temp
	private NBInput m_input;

	private Vector3 m_forward;
	private Vector3 m_moveDir;
	private Vector3 m_moveDirNorm;

	private Vector3 m_shootDir;
	private Vector3 m_shootDirNorm;

	private Vector3 m_velocity;
	private Vector3 m_velocityNorm;

	private Vector3		m_prevShootDir;
	private Vector3		m_prevMoveDir;

	private Vector3		m_initialGyroRadioRate;
	private Vector3		m_gyroRadioRate;
	private Vector3		gyroEularRotate;

	private Vector3		m_prevMousePos;
	private Quaternion m_gyroInitialQuat;

	private float m_speed;

	private bool m_manuvering;
	private bool m_shooting;
	
	private bool m_boosting;
	private bool m_overSpeed;

	private Rigidbody2D m_Rigidbody;







	public bool allowPlayerControl = true;
	/// <summary>
	/// With the default, shootTurnSpeed * deltaTime is far above 1 (999999 * 0.02), so the clamped
	/// Lerps in the turn step snap the facing in a single step.
	/// </summary>
	public float shootTurnSpeed = ShootTurnSpeed;




	public bool allowBoost
	{
		get { return m_allowBoost; }
		set { m_allowBoost = value; }
	}

	private bool m_isTargetAssistOn;
	public bool isTargetAssistOn
	{
		get { return m_isTargetAssistOn; }
		set { m_isTargetAssistOn = value; }
	}




	/// <summary>
	/// Sets the body up so this script owns the motion: no gravity or drag, and a huge angular drag
	/// so physics does not spin a ship whose rotation is set by LookAt. Rigidbody2D and NBInput
	/// must sit on the same object.
	/// </summary>
	private void Awake()
	{
		m_Rigidbody = GetComponent<Rigidbody2D>();
		m_Rigidbody.mass			= 1.0f;
		m_Rigidbody.drag			= 0.0f;
		m_Rigidbody.angularDrag		= 100000.0f;
		m_Rigidbody.gravityScale	= 0.0f;
		m_Rigidbody.isKinematic		= false;


		m_input = GetComponent<NBInput>();
	}


	private void FixedUpdate()
	{
		// Stop Movemnet
		if (MainGameController.Exists &&
			MainGameController.State != MainGameController.EState.GamePlay)
		{
			// Tracking the mouse while paused keeps the drag origin current, so resuming does not
			// read a stale drag.
			m_Rigidbody.simulated = false;
			m_Rigidbody.velocity = Vector2.zero;

			m_moveDir			=  Vector3.zero;
			m_shootDir			=  Vector3.zero;
			m_moveDirNorm		=  Vector3.zero;
			m_shootDirNorm		=  Vector3.zero;

			// √ MOVE 
			// √ BOOST
			SoundManager.StopAudioClip(m_moveSoundEffect);
			SoundManager.StopAudioClip(m_boostSoundEffect);
			SoundManager.StopAudioClip(m_boostOneShotSoundEffect);


			m_prevMousePos = Input.mousePosition;

			return;
		}

		m_Rigidbody.simulated = allowPlayerControl;
		// Inside FixedUpdate, Time.deltaTime returns the fixed timestep. Velocity is read back
		// from the body so the results of last step's collisions carry over.
		float deltaTime = Time.deltaTime;

		// Forward
		m_forward = (Vector3)transform.up;

		// Velocity
		m_velocity = m_Rigidbody.velocity;
		m_velocityNorm = m_velocity.normalized;
		m_speed = m_velocity.magnitude;

		if (allowPlayerControl)
		{

			m_moveDir.x = m_input.GetAxisRaw(NBInputManager.EAxis.leftStickHorizontal);
			m_moveDir.z = 0.0f;
			m_moveDir.y = m_input.GetAxisRaw(NBInputManager.EAxis.leftStickVertical);

			// ShootDir
			m_shootDir.x = m_input.GetAxisRaw(NBInputManager.EAxis.rightStickHorizontal);
			m_shootDir.z = 0.0f;
			m_shootDir.y = m_input.GetAxisRaw(NBInputManager.EAxis.rightStickVertical);

			// Dead zone: a stick counts only if some axis reaches 0.3 in magnitude, so (0.25,
			// -0.25) becomes zero but (0.2, 0.5) is kept whole.
			if (m_shootDir.x < 0.3f && m_shootDir.y < 0.3f && m_shootDir.x > -0.3f && m_shootDir.y > -0.3f)
			{
				m_shootDir = new Vector3(0f, 0f, 0f);
			}
			if (m_moveDir.x < 0.3f && m_moveDir.y < 0.3f && m_moveDir.x > -0.3f && m_moveDir.y > -0.3f)
			{
				m_moveDir = new Vector3(0f, 0f, 0f);
			}

			m_shooting = m_shootDir.magnitude > 0.0f;

			// Reset drag start point when the left mouse button has just been pressed, before
			// the drag is read.
			if (Input.GetMouseButtonDown(0) )
			{
				m_prevMousePos = Input.mousePosition;
			}
			// Turn based on mouse drag direction
			if (Input.GetMouseButton(0))
			{
				m_shooting = true;

				// While held, the aim is the screen-space drag from the press point, which stays
				// fixed. A drag under 1 pixel reuses last step's normalized aim so the facing
				// holds.
				if ( m_shooting && (Input.mousePosition - m_prevMousePos).sqrMagnitude > 1f)
				{
					m_shootDir = Input.mousePosition - m_prevMousePos;
				}
				else
				{
					m_shootDir = m_shootDirNorm;
				}
			}
			else
			{
				// A press that falls between fixed steps is not seen as a press, so the drag start
				// follows the pointer while the button is up.
				m_prevMousePos = Input.mousePosition;
			}

			// Toggles assist through the shared PlayerShip.movement instance and updates the UI to
			// match.
			if(ShipUpgrades.UpgradeLevels[(int)ShipUpgrades.EUpgradeFunction.Limited_TargetingAssist] > 0 && m_input.GetButtonDown(NBInputManager.EButton.FaceButtonLeft))
			{
				PlayerShip.movement.isTargetAssistOn =!PlayerShip.movement.isTargetAssistOn;
				GenericUIManager.ToggleTargetAssistUI(PlayerShip.movement.isTargetAssistOn);
			}

			// Caps the move vector at length 1 but keeps partial deflection: (1, 1) becomes
			// (0.707, 0.707), while (0.5, 0) gives half acceleration.
			m_moveDirNorm = m_moveDir.normalized;
			if (m_moveDir.magnitude > 1.0f)
			{
				m_moveDir = m_moveDirNorm;
			}
			// Target assist
			if (m_shootDir != Vector3.zero)
			{
				// Find nearest enemy
				float minAngle = 360.0f;
				int minAngleEnemyIdx = -1;

				// Assist runs only when the aim ray of TargetAssistRadius misses the enemy layer.
				// It picks the registered enemy within that radius whose direction is closest to
				// the aim, up to TargettingAssistAngle. With a 30 degree limit, enemies at 10 and
				// 25 degrees pick the 10 degree one, and index -1 keeps the aim unchanged.
				if (ShipUpgrades.UpgradeLevels[(int)ShipUpgrades.EUpgradeFunction.Limited_TargetingAssist] > 0 && m_isTargetAssistOn)
				{
                    var centerEnemyHit = Physics2D.Raycast(transform.position, m_shootDir, TargetAssistRadius, LayerMasks.EnemyMask);
                    // If not shooting an enemy directly, use target assist
                    if (centerEnemyHit.collider == null)
                    {
                        float assistAngle90 = ShipUpgrades.TargettingAssistAngle;

                        List<EnemyAI> registeredEnemies = WeaponManager.getRegisteredEnemies();
                        for (int i = 0; i < registeredEnemies.Count; ++i)
                        {
                            if ((registeredEnemies[i].transform.position - transform.position).sqrMagnitude <= TargetAssistRadius * TargetAssistRadius)
                            {
                                float angle = Vector3.Angle(registeredEnemies[i].transform.position - transform.position, m_shootDir);
                                if (angle <= assistAngle90)
                                {
                                    if (angle < minAngle)
                                    {
                                        minAngle = angle;
                                        minAngleEnemyIdx = i;
                                    }
                                }
                            }
                        }

                        // Assist towards closest enemy
                        if (minAngleEnemyIdx != -1)
                        {
                            m_shootDir = (registeredEnemies[minAngleEnemyIdx].transform.position - transform.position).normalized;
                        }
                    }
                }
			}
			else
			{
				// Releasing aim resets the count of kills made without releasing fire.
				StatisticManager.SetStat(StatisticManager.StatType.STAT_TotalEnemyKilledWithoutReleasingFireButton, 0);
			}
			// Mouse drags give pixel-sized vectors; this cap turns (30, 40) into (0.6, 0.8).
			m_shootDirNorm = m_shootDir.normalized;
			if (m_shootDir.magnitude > 1.0f)
			{
				m_shootDir = m_shootDirNorm;
			}
		}
		else
		{
			m_moveDir		= m_moveDirNorm = m_shootDir = m_shootDirNorm = Vector3.zero;
		}

		m_manuvering	= m_moveDir.magnitude > 0.0f;
		m_shooting		= m_shootDir.magnitude > 0.0f;

		// √ TURN
		if (m_shooting)
		{
			m_forward = Vector3.Lerp(m_forward, m_shootDirNorm, shootTurnSpeed * deltaTime);
		}
		else if (!PlayerShip.IsPod)
		{
			// Eases toward the move direction by 1 - (1 - r)^dt, which does not depend on frame
			// rate: r = 0.9 and dt = 0.02 give about 0.045 per step.
			Vector3 destDir = Vector3.Lerp(m_forward, m_moveDirNorm, (1.0f - Mathf.Pow(1.0f - ship.turnResponsiveness, deltaTime)));

			m_forward = Vector3.Lerp(m_forward, destDir, shootTurnSpeed * deltaTime);
		}
		else
		{
			Vector3 destDir = Vector3.Lerp(m_forward, m_moveDirNorm, (1.0f - Mathf.Pow(1.0f - escapePod.turnResponsiveness, deltaTime)));

			m_forward = Vector3.Lerp(m_forward, destDir, shootTurnSpeed * deltaTime);
		}

		// √ ACCEL to maxSpeed
		if (m_manuvering)
		{
			if (!PlayerShip.IsPod)
			{
				// m_boosting still holds last step's value here, since boost is recomputed after
				// accelerating.
				m_velocity += (!m_boosting ? ship.acceleration : ship.boostAccel) * m_moveDir * deltaTime;
			}
			else
			{
				m_velocity += (!m_boosting ? escapePod.acceleration : escapePod.boostAccel) * m_moveDir * deltaTime;
			}
			
			m_velocityNorm = m_velocity.normalized;
			m_speed = m_velocity.magnitude;
		}

		if (!PlayerShip.IsPod)
		{
			// Update Boost
			m_boosting =
				allowBoost && m_manuvering &&
				(Vector3.Angle(m_moveDir, m_forward) < ship.boostAngleDeg);
			// Over-speed is measured against the normal maxSpeed even while boosting. Boost itself
			// needs allowBoost, input, and a move direction within boostAngleDeg of the new
			// facing.
			m_overSpeed = m_speed > ship.maxSpeed;
		}
		else
		{
			// Update Boost
			m_boosting =
				allowBoost && m_manuvering &&
				(Vector3.Angle(m_moveDir, m_forward) < escapePod.boostAngleDeg);
			m_overSpeed = m_speed > escapePod.maxSpeed;
		}

		// √ Calculate speed that should not over maximum speed.
		if (m_boosting && m_overSpeed)
		{
			// With maxSpeed 10 and boostMaxSpeed 15, a speed of 18 becomes 15 when boosting and 10
			// when not; a boosting speed of 12 is left alone, and the direction is always kept.
			if (!PlayerShip.IsPod)
			{
				if (m_speed > ship.boostMaxSpeed)
				{
					m_velocity = m_velocityNorm * ship.boostMaxSpeed;
				}
			}
			else
			{
				if (m_speed > escapePod.boostMaxSpeed)
				{
					m_velocity = m_velocityNorm * escapePod.boostMaxSpeed;
				}
			}
		}
		else if (!m_boosting && m_overSpeed)
		{
			if (!PlayerShip.IsPod)
			{
				if (m_speed > ship.maxSpeed)
				{
					m_velocity = m_velocityNorm * ship.maxSpeed;
				}
			}
			else
			{
				if (m_speed > escapePod.maxSpeed)
				{
					m_velocity = m_velocityNorm * escapePod.maxSpeed;
				}
			}
		}
		
		// √ Auto decelerate when stop moving.
		if (!m_manuvering)
		{
			// Idle ships slow along -velocity, using overSpeedDeceleration while above maxSpeed. A
			// step at least as large as the speed stops the ship instead of reversing it: speed
			// 0.3, deceleration 20 and dt 0.02 give a 0.4 step and zero velocity.
			float calculateDecel = 0.0f;


			if (!PlayerShip.IsPod)
			{
				calculateDecel = !m_overSpeed ? ShipUpgrades.ShipCurrentSettings.shipDeceleration : ship.overSpeedDeceleration;
			}
			else
			{
				calculateDecel = !m_overSpeed ? ShipUpgrades.ShipCurrentSettings.podDeceleration : escapePod.overSpeedDeceleration;
			}

			Vector3 accelDirection = -m_velocityNorm * calculateDecel * deltaTime;

			if (accelDirection.magnitude >= m_speed)
			{
				m_velocity = Vector3.zero;
			}
			else
			{
				m_velocity += accelDirection;
			}
		}



		
		// √ Clamp speed lower bounds.
		if (!m_manuvering)
		{
			// m_speed is still the speed from before this step's deceleration.
			if (!PlayerShip.IsPod)
			{
				if (m_speed < ship.speedLowerBounds)
				{
					m_velocity = Vector3.zero;
				}
			}
			else
			{
				if (m_speed < escapePod.speedLowerBounds)
				{
					m_velocity = Vector3.zero;
				}
			}
		}

		// Update forward
		if (m_forward.sqrMagnitude > 0.0f)
		{
			// Looking toward +Z with m_forward as the up hint turns transform.up onto the facing
			// in the XY plane; a zero facing is skipped because it gives no up direction.
			transform.LookAt(transform.position + new Vector3(0, 0, 1), m_forward);
		}

		// √ Update position
		m_Rigidbody.velocity = m_velocity;
		m_speed = m_velocity.magnitude;	// Update speed after clamp max speed.



		if (m_manuvering)
		{
			// Boost pitch is speed over boostMaxSpeed, and the one-shot plays only while the boost
			// loop is not yet playing.
			if (m_boosting)
			{
				SoundManager.StopAudioClip(m_moveSoundEffect);

				float pitch = m_speed / (PlayerShip.IsPod ? escapePod.boostMaxSpeed : ship.boostMaxSpeed);

				if (!SoundManager.IsAudioPlaying(m_boostSoundEffect))
				{
					SoundManager.Play2DSound(m_boostOneShotSoundEffect, 1.0f, false);
				}
				SoundManager.Play2DSound(m_boostSoundEffect, 1.0f, true, pitch);
			}
			else
			{
				SoundManager.StopAudioClip(m_boostSoundEffect);

				// At speed 5 with maxSpeed 10 the pitch is 0.5 for the ship and 0.7 for the pod.
				float pitch = m_speed / (PlayerShip.IsPod ? escapePod.maxSpeed : ship.maxSpeed);
				pitch += (PlayerShip.IsPod ? 0.2f : 0.0f);
				SoundManager.Play2DSound(m_moveSoundEffect, 1.0f, true, pitch);
			}
		}
		else
		{
			SoundManager.StopAudioClip(m_moveSoundEffect);
			SoundManager.StopAudioClip(m_boostSoundEffect);
		}
	}

	public Vector3 Forward { get { return m_forward; } }
	public Vector3 MoveDir { get { return m_moveDir; } }
	public Vector3 MoveDirNormalized { get { return m_moveDirNorm; } }
	public Vector3 ShootDir { get { return m_shootDir; } }
	public Vector3 ShootDirNormalized { get { return m_shootDirNorm; } }
	public Vector3 Velocity { get { return m_velocity; } }
	public Vector3 VelocityNormalized { get { return m_velocityNorm; } }
	public float Speed { get { return m_speed; } }
	public bool Manuvering { get {return m_manuvering;} }
	public bool Shooting { get { return m_shooting; } }
	public bool Boosting { get { return m_boosting; } }
	public bool OverSpeed {get {return m_overSpeed;} }
}
