/*
 * Keeps tiled, parallax-scrolling background layers around the player. Each layer has a center
 * tile and three neighbours, moved every frame to the side, the row above or below, and the corner
 * nearest the player, so four tiles surround the player. Start measures tile sizes from the center
 * tile's world scale and caches dust tweeners. Update shifts each root for parallax, re-anchors
 * the center, places the neighbours and plays dust forward or back by speed, except while
 * MainGameController reports the screen locked.
 */
using UnityEngine;
using UnityEngine.UI;



public class SpaceBackground : MonoBehaviour
{
	[System.Serializable]
	public struct SpaceLayer
	{
		public GameObject root;
		public GameObject center;
		public GameObject horizontal;
		public GameObject vertical;
		public GameObject diagonal;
		/// <summary>
		/// The percentage scales player motion into a target for the layer root; moveSpeed limits
		/// how far the root moves toward it per second.
		/// </summary>
		public float layerMovePositionPercentage;
		public float moveSpeed;

		[System.NonSerialized]
		public float backgroundWidth;
		[System.NonSerialized]
		public float backgroundHeight;

		public bool spaceDust;

		[System.NonSerialized]
		public UITweener[] tweeners;

		[System.NonSerialized]
		public float tweenDuration;
	}





	[SerializeField]
	private SpaceLayer[] m_layers;

	private Vector3 prevPlayerPos;



	[SerializeField]
	private bool m_basedOnDistance = true;

	private bool m_initialised = false;



	/// <summary>
	/// Gathers sizes and tweeners once; OnEnable waits for this flag because tile sizes are zero
	/// before Start runs.
	/// </summary>
	private void Start()
	{
		if (!m_initialised)
		{
			m_initialised = true;

			for (int i = 0; i < m_layers.Length; ++i)
			{
				m_layers[i].backgroundWidth = m_layers[i].center.transform.lossyScale.x;
				m_layers[i].backgroundHeight = m_layers[i].center.transform.lossyScale.y;

				// Every space-dust layer collects its tweeners, including inactive ones, so a layer
				// activated later can still play them in Update.
				if (m_layers[i].spaceDust)
				{
					m_layers[i].tweeners = m_layers[i].root.GetComponentsInChildren<UITweener>(true);
					if (m_layers[i].tweeners.Length > 0)
					{
						m_layers[i].tweenDuration = m_layers[i].tweeners[0].duration;
					}
				}
			}
		}
	}

	void OnEnable()
	{
		if (m_initialised)
		{
			Update();
		}
	}

	void Update()
	{
		if (MainGameController.Exists &&
			MainGameController.IsScreenLocked)
		{
			return;
		}

		for (int i = 0; i < m_layers.Length; ++i)
		{
			Vector3 diffPlayerPos;
			if (m_basedOnDistance)
			{
				// prevPlayerPos starts at the origin, so the first distance-based step measures
				// from there.
				diffPlayerPos = PlayerShip.GetTransform().position - prevPlayerPos;
			}
			else
			{
				diffPlayerPos = PlayerShip.movement.MoveDir;
			}

			// Parallax moves only while there is move input, even in distance mode.
			if (PlayerShip.movement.MoveDir != Vector3.zero)
			{
				Vector3 destLayerPos = m_layers[i].root.transform.position + diffPlayerPos * m_layers[i].layerMovePositionPercentage;
				m_layers[i].root.transform.position = Vector3.MoveTowards(m_layers[i].root.transform.position, destLayerPos, m_layers[i].moveSpeed * Time.deltaTime);
			}



			// 超出上次錨定位置的距離, 觸發 center 重設方位的行為.
			diffPlayerPos = PlayerShip.GetTransform().position - m_layers[i].center.transform.position;
			// Shifting by ceil(d / size) whole tiles leaves the player in (-size, 0] from the
			// center on each axis. With width 10, d = 12 moves the center 20 so d becomes -8, d =
			// 3 moves it 10 to give -7, and d = -3 leaves it in place.
			m_layers[i].center.transform.position += new Vector3(
				Mathf.CeilToInt(diffPlayerPos.x/ m_layers[i].backgroundWidth) * m_layers[i].backgroundWidth,
				Mathf.CeilToInt(diffPlayerPos.y / m_layers[i].backgroundHeight) * m_layers[i].backgroundHeight,
				0.0f);



			// With the offset in (-width, 0], the left tile is used unless the player sits exactly
			// on the center line.
			if (PlayerShip.GetTransform().position.x - m_layers[i].center.transform.position.x < 0.0f)
			{
				m_layers[i].horizontal.transform.position = m_layers[i].center.transform.position + new Vector3(-m_layers[i].backgroundWidth, 0.0f, 0.0f);
			}
			else
			{
				m_layers[i].horizontal.transform.position = m_layers[i].center.transform.position + new Vector3(m_layers[i].backgroundWidth, 0.0f, 0.0f);
			}

			if (PlayerShip.GetTransform().position.y - m_layers[i].center.transform.position.y < 0.0f)
			{
				m_layers[i].vertical.transform.position = m_layers[i].center.transform.position + new Vector3(0.0f, -m_layers[i].backgroundHeight, 0.0f);
			}
			else
			{
				m_layers[i].vertical.transform.position = m_layers[i].center.transform.position + new Vector3(0.0f, m_layers[i].backgroundHeight, 0.0f);
			}

			diffPlayerPos = PlayerShip.GetTransform().position - m_layers[i].center.transform.position;
			if (diffPlayerPos.x < 0.0f)
			{
				if (diffPlayerPos.y < 0.0f)
				{
					m_layers[i].diagonal.transform.position = m_layers[i].center.transform.position + new Vector3(-m_layers[i].backgroundWidth, -m_layers[i].backgroundHeight, 0.0f);
				}
				else
				{
					m_layers[i].diagonal.transform.position = m_layers[i].center.transform.position + new Vector3(-m_layers[i].backgroundWidth, +m_layers[i].backgroundHeight, 0.0f);
				}
			}
			else
			{
				if (diffPlayerPos.y < 0.0f)
				{
					m_layers[i].diagonal.transform.position = m_layers[i].center.transform.position + new Vector3(+m_layers[i].backgroundWidth, -m_layers[i].backgroundHeight, 0.0f);
				}
				else
				{
					m_layers[i].diagonal.transform.position = m_layers[i].center.transform.position + new Vector3(+m_layers[i].backgroundWidth, +m_layers[i].backgroundHeight, 0.0f);
				}
			}

			// UITween - SpaceDust
			if (m_layers[i].root.activeSelf && m_layers[i].spaceDust)
			{
				bool overSpeed = false;
				if (!PlayerShip.IsPod &&
					PlayerShip.movement.Speed >= PlayerShip.movement.ship.maxSpeed)
				{
					overSpeed = true;
				}
				if (PlayerShip.IsPod &&
					PlayerShip.movement.Speed >= PlayerShip.movement.escapePod.maxSpeed)
				{
					overSpeed = true;
				}

				// At or above the hull's maxSpeed the dust plays forward at its recorded duration;
				// below it, it plays back at half that duration. The duration is reset every frame
				// because both branches share the same tweeners.
				if (overSpeed)
				{
					// Normal Play
					for (int j = 0; j < m_layers[i].tweeners.Length; ++j)
					{
						m_layers[i].tweeners[j].enabled = true;
						m_layers[i].tweeners[j].duration = m_layers[i].tweenDuration;
						m_layers[i].tweeners[j].PlayForward();
					}
				}
				else
				{
					// Reverse Play
					for (int j = 0; j < m_layers[i].tweeners.Length; ++j)
					{
						m_layers[i].tweeners[j].enabled = true;
						m_layers[i].tweeners[j].duration = m_layers[i].tweenDuration / 2.0f;
						m_layers[i].tweeners[j].PlayReverse();
					}
				}
			}
		}

		prevPlayerPos = PlayerShip.GetTransform().position;
	}
}
