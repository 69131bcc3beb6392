/*
 * Builds a display-only player ship. Awake instantiates the visual prefab as a child with a reset
 * local transform and copies this layer to every descendant, inactive ones included. It then
 * applies the Inspector's boost and thruster flags through the PlayerShipVisual on the prefab
 * root.
 */
using UnityEngine;



public class PlayerShipSpawner : MonoBehaviour
{
	// Variables
	[SerializeField]
	private GameObject m_playerVisualPrefab;

	[SerializeField]
	private bool m_isBoosting = false;

	[SerializeField]
	private bool m_isMoving = false;

	[SerializeField]
	private bool m_showTrailRenderer = true;





	#region Unity

	private void Awake()
	{
		GameObject visualInstance = Instantiate(m_playerVisualPrefab);
		visualInstance.transform.parent = transform;
		visualInstance.transform.localPosition = Vector3.zero;
		visualInstance.transform.localScale = Vector3.one;
		visualInstance.transform.localRotation = Quaternion.identity;

		Transform[] transforms = visualInstance.GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < transforms.Length; ++i)
		{
			transforms[i].gameObject.layer = gameObject.layer;
		}

		PlayerShipVisual playerShipVisual = visualInstance.GetComponent<PlayerShipVisual>();
		playerShipVisual.SetBoost(m_isBoosting);
		// Passing transform.up as both move and facing gives a zero angle, the forward band, so
		// the rear thrusters show.
		playerShipVisual.SetManuvering(m_isMoving, transform.up, transform.up, m_showTrailRenderer);
	}

	#endregion
}
