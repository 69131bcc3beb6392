/*
 * Drives the 2D orthographic follow camera for the player ship. FixedUpdate moves the camera
 * toward a point ahead of the ship once that point leaves a dead zone, and it blends the camera
 * size and vignette toward slow-motion values as Time.timeScale drops. EnableScreenSpaceCollider
 * and PodEnabled tween the orthographic size and then run GenerateCollider. That coroutine glides
 * the camera to the ship while player control is off, fits four edge colliders to the new view,
 * and keeps the ship invincible for a moment afterwards. While the screen is locked or the
 * tutorial runs, FixedUpdate updates only the vignette.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.ImageEffects;

public class PlayerCamera : MonoBehaviour
{
	[System.Serializable ]
	public struct CameraSettings
	{
		public float m_centerRadius;
		public float m_LerpingSpeed_centerlize;

		public float m_shootLeadDistance;
		public float m_faceLeadDistance;
	}

	private static PlayerCamera m_instance;
	/// <summary>
	/// Looks up PostProcessing_Manager on the camera object on first access and caches it for later
	/// calls.
	/// </summary>
	public static PostProcessing_Manager PostProcessingManager
	{
		get
		{
			if(m_instance.m_postProcessing == null)
			{
				m_instance.m_postProcessing = m_instance.GetComponent<PostProcessing_Manager>();
			}
			return m_instance.m_postProcessing;
		}
	}

	[SerializeField] private CameraSettings m_normalCamera;
	[SerializeField] private CameraSettings m_boostCamera;
	[SerializeField] public float m_screenSpaceCameraSize = 10f;

	[Header("EscapePodRelated")]
	[SerializeField] private float m_podCameraSize = 5f;

	[Header("ScreenSpaceRelated")]
	[SerializeField] private BoxCollider2D m_leftCollider;
	[SerializeField] private BoxCollider2D m_rightCollider;
	[SerializeField] private BoxCollider2D m_upCollider;
	[SerializeField] private BoxCollider2D m_downCollider;
	[SerializeField] private TweenOrthoSize m_tweenOrthoSize;

	[Header("SlowDown Mode")]
	[SerializeField] private VignetteAndChromaticAberration m_slowDownVignette;
	[SerializeField] private float m_slowDownCameraSize = 8.5f;
	private PostProcessing_Manager m_postProcessing;

	private static Camera m_camera;
	private float m_fixedZPos;
	private Vector3 m_playerCachedposition;
	private Quaternion m_rotation;

	[HideInInspector] public float m_cameraOriginalSize;
	private PlatformEffector2D m_leftColliderEffector;
	private PlatformEffector2D m_rightColliderEffector;
	private PlatformEffector2D m_upColliderEffector;
	private PlatformEffector2D m_downColliderEffector;

	public struct vignetteInfo
	{
		public float intensity;
		public float blur;
		public float chromaticAberration;
	}
	/// <summary>
	/// Full-strength vignette values read in Awake. FixedUpdate scales them by the slow-down
	/// factor.
	/// </summary>
	private vignetteInfo m_vignetteOriginValue;

	void Awake ()
	{
		if ( m_instance == null )
		{
			m_instance = this;
		}
		else if ( m_instance != this )
		{
			Destroy( gameObject );
			Debug.LogError( "Duplicate " + name + " has been deleted!" );
			return;
		}

		m_camera = GetComponent<Camera>();
		m_fixedZPos = transform.position.z;
		m_rotation = transform.rotation;
		m_cameraOriginalSize = m_camera.orthographicSize;

		m_leftColliderEffector = m_leftCollider.GetComponent<PlatformEffector2D>();
		m_rightColliderEffector = m_rightCollider.GetComponent<PlatformEffector2D>();
		m_upColliderEffector = m_upCollider.GetComponent<PlatformEffector2D>();
		m_downColliderEffector = m_downCollider.GetComponent<PlatformEffector2D>();

		m_vignetteOriginValue = new vignetteInfo();
		// The vignette stays enabled and is faded only through its values. At timeScale 1 the
		// factor is 0, so all three values are 0.
		m_slowDownVignette.enabled = true;
		m_vignetteOriginValue.intensity = m_slowDownVignette.intensity;
		m_vignetteOriginValue.blur = m_slowDownVignette.blur;
		m_vignetteOriginValue.chromaticAberration = m_slowDownVignette.chromaticAberration;
	}

	void FixedUpdate ()
	{
		// Maps timeScale to a blend factor: 1 gives 0, 0.5 gives 1, and 0 gives 2, which
		// overshoots past the full slow-down values.
		float d = (1f - Time.timeScale) / 0.5f;
		m_slowDownVignette.intensity = d * m_vignetteOriginValue.intensity;
		m_slowDownVignette.blur = d * m_vignetteOriginValue.blur;
		m_slowDownVignette.chromaticAberration = d * m_vignetteOriginValue.chromaticAberration;

		if( MainGameController.Exists == true )
		{
			if( MainGameController.IsScreenLocked == true || MainGameController.State == MainGameController.EState.Tutorial)
			{
				return;
			}
		}

		// Base size is the screen-space size when the screen is locked, the pod size when the ship
		// is a pod, and otherwise the size captured in Awake.
		float camSize = MainGameController.IsScreenLocked ? m_instance.m_screenSpaceCameraSize : (PlayerShip.IsPod ? m_instance.m_podCameraSize : m_instance.m_cameraOriginalSize);

		// Blends the base size toward the slow-down size. For example, a base of 10 with a
		// slow-down size of 8.5 and d of 0.5 gives 9.25.
		m_camera.orthographicSize = (1f - d) * camSize + d * m_slowDownCameraSize;
		Vector3 camPos = transform.position;
		camPos.z = m_fixedZPos;
		Vector3 playerPos = PlayerShip.GetTransform().position;
		playerPos.z = m_fixedZPos;
		// The follow target leads the ship along its shoot and move directions, using the boost
		// distances while boosting.
		playerPos += PlayerShip.movement.ShootDir * ( PlayerShip.movement.Boosting ? m_boostCamera.m_shootLeadDistance : m_normalCamera.m_shootLeadDistance );
		playerPos += PlayerShip.movement.MoveDir * ( PlayerShip.movement.Boosting ? m_boostCamera.m_faceLeadDistance : m_normalCamera.m_faceLeadDistance );
		Vector3 diff = playerPos - camPos;
		// Vertical offset is stretched by the aspect ratio, so on a 16:9 screen a vertical gap of
		// 1 counts as about 1.78 against the dead-zone radius.
		diff.y *= (float) Screen.width / (float) Screen.height;
		float diffValue = diff.magnitude;

			Vector3 targetPos = transform.position;
		// Inside the center radius the camera holds still. Outside it, the target moves by only
		// the excess over the radius.
		if ( diffValue > ( PlayerShip.movement.Boosting ? m_boostCamera.m_centerRadius : m_normalCamera.m_centerRadius ) )
		{
			Vector3 diffDirection = ( playerPos - camPos ).normalized;
			// Undoes the aspect stretch on the step direction so the step is applied in world
			// units.
			diffDirection.y *= (float) Screen.height / (float) Screen.width;
			targetPos += ( diffValue - ( PlayerShip.movement.Boosting ? m_boostCamera.m_centerRadius : m_normalCamera.m_centerRadius ) ) * diffDirection;

			// The camera lerps only when the target is more than 1 unit away, so small excesses
			// leave it in place.
			if ( ( targetPos - transform.position ).sqrMagnitude > 1f )
				transform.position = Vector3.Lerp( transform.position, targetPos, ( PlayerShip.movement.Boosting ? m_boostCamera.m_LerpingSpeed_centerlize : m_normalCamera.m_LerpingSpeed_centerlize ) * Time.deltaTime );
		}

		// Restores the rotation captured in Awake on every step.
		transform.rotation = m_rotation;
	}

	public static void TeleportToPlayerPosition ()
	{
		// The ship's own z is added to the stored z rather than replaced by it.
		m_instance.transform.position = ( PlayerShip.GetTransform().position + new Vector3( 0f, 0f, m_instance.m_fixedZPos ) );
	}

	public static Camera GetCamera ()
	{
		return m_camera;
	}

	IEnumerator GenerateCollider()
	{
		// Real time is used so the glide runs at the same pace under slow motion.
		float startTime = Time.realtimeSinceStartup;
		Vector3 startPos = transform.position;
		PlayerShip.movement.allowPlayerControl = false;
        PlayerShip.health.Invincible = true;

		while (Time.realtimeSinceStartup - startTime < m_instance.m_tweenOrthoSize.duration)
		{
			Vector3 targetPos = PlayerShip.GetTransform().position;
			targetPos.z = m_fixedZPos;
			// The lerp parameter is elapsed seconds, which Lerp clamps at 1. The camera reaches
			// the ship after one second, or stops short if the tween duration is shorter.
			transform.position = Vector3.Lerp (startPos, targetPos, Time.realtimeSinceStartup - startTime);
			yield return new WaitForSeconds (Time.deltaTime);
		}
        PlayerShip.movement.allowPlayerControl = true;

        // Edge points are read from the resized view relative to the camera and assigned as the
        // colliders' local positions.
        Vector3 left = m_camera.ScreenToWorldPoint( new Vector3( 0, Screen.height / 2, 0 ) ) - m_camera.transform.position;
        Vector3 right = m_camera.ScreenToWorldPoint( new Vector3( Screen.width, Screen.height / 2, 0 ) ) - m_camera.transform.position;
        Vector3 up = m_camera.ScreenToWorldPoint( new Vector3( Screen.width / 2, Screen.height, 0 ) ) - m_camera.transform.position;
        Vector3 down = m_camera.ScreenToWorldPoint( new Vector3( Screen.width / 2, 0, 0 ) ) - m_camera.transform.position;
        m_leftCollider.transform.localPosition = left;
        m_rightCollider.transform.localPosition = right;
        m_upCollider.transform.localPosition = up;
        m_downCollider.transform.localPosition = down;
		// Each collider's length is the full view height (up.y times 2) or full view width
		// (right.x times 2), with a thickness of 0.1.
		m_leftCollider.size = new Vector2( up.y * 2f, .1f );
		m_rightCollider.size = new Vector2( up.y * 2f, .1f );
		m_upCollider.size = new Vector2( right.x * 2f, .1f );
		m_downCollider.size = new Vector2( right.x * 2f, .1f );

        // The ship stays invincible for half a second after the walls appear.
        yield return new WaitForSeconds( 0.5f );

        PlayerShip.health.Invincible = false;
	}

	public static void EnableScreenSpaceCollider ( bool enabled )
	{
		// The tween starts from the current size, so changing direction mid-tween does not jump.
		m_instance.m_tweenOrthoSize.from = m_instance.m_tweenOrthoSize.value;
		m_instance.m_tweenOrthoSize.to = ( enabled ? m_instance.m_screenSpaceCameraSize : (PlayerShip.IsPod ? m_instance.m_podCameraSize : m_instance.m_cameraOriginalSize) );
		m_instance.m_tweenOrthoSize.enabled = true;
		m_instance.m_tweenOrthoSize.ResetToBeginning();
		m_instance.m_tweenOrthoSize.PlayForward();

		// When enabled, the effectors act on both the player and enemies. Otherwise they act only
		// on the player.
		m_instance.m_leftColliderEffector.colliderMask = (enabled ? LayerMasks.PlayerAndEnemiesMask : LayerMasks.PlayerMask);
		m_instance.m_rightColliderEffector.colliderMask = (enabled ? LayerMasks.PlayerAndEnemiesMask : LayerMasks.PlayerMask);
		m_instance.m_upColliderEffector.colliderMask = (enabled ? LayerMasks.PlayerAndEnemiesMask : LayerMasks.PlayerMask);
		m_instance.m_downColliderEffector.colliderMask = (enabled ? LayerMasks.PlayerAndEnemiesMask : LayerMasks.PlayerMask);

		m_instance.StartCoroutine( m_instance.GenerateCollider() );
	}

	public static void PodEnabled ( bool enabled )
	{
		// Ignored while the screen is locked, so the screen-space size is kept.
		if(MainGameController.IsScreenLocked)
		{
			return;
		}

		m_instance.m_tweenOrthoSize.from = m_instance.m_tweenOrthoSize.value;
		m_instance.m_tweenOrthoSize.to = ( enabled ? m_instance.m_podCameraSize : m_instance.m_cameraOriginalSize );
		m_instance.m_tweenOrthoSize.enabled = true;
		m_instance.m_tweenOrthoSize.ResetToBeginning();
		m_instance.m_tweenOrthoSize.PlayForward();

		m_instance.StartCoroutine( m_instance.GenerateCollider() );
	}

	public static bool isOffScreen (Vector3 pos)
	{
		Vector2 posInViewPort = (Vector2)m_camera.WorldToViewportPoint (pos);
		// True only when viewport x or y falls outside -1 to 1. For example, x of 1.5 returns
		// true, while x of 0.9 or -0.5 returns false.
		if (posInViewPort.x < -1f || posInViewPort.y < -1f || posInViewPort.x > 1f || posInViewPort.y > 1f)
			return true;
		else
			return false;
	}
}
