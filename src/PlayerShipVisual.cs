/*
 * Shows the hull picked by the static VisualIndex, or the escape pod when PlayerShip.IsPod, and
 * swaps hull materials by the static VisualUpgraded flag. Update enforces this every frame and
 * OnEnable runs it at once. Thruster calls go to both the selected hull's effects and the pod's.
 */
using System.Collections.Generic;
using UnityEngine;



public class PlayerShipVisual : MonoBehaviour
{
	[System.Serializable]
	public struct VisualInfo
	{
		public GameObject root;
		public PlayerShipFX shipFX;
	}





	// Static
	public static int VisualIndex = 0;
	public static List<bool> m_shipEquiped = new List<bool>();
	public static bool VisualUpgraded = false;

	// Variables
	[SerializeField]
	private VisualInfo[] m_shipVisuals;

	[SerializeField]
	private GameObject m_podVisual;

	[SerializeField]
	private PlayerShipFX m_podFX;





	#region Ship Visual Upgrade

	[Header("Ship Visual Upgrade")]
	[SerializeField]
	private Renderer[] m_shipRenderers;

	[SerializeField]
	private Material m_originMat;

	[SerializeField]
	private Material m_upgradedMat;

	#endregion





	private void OnEnable()
	{
		Update();
	}

	private void Update()
	{
		if (!PlayerShip.IsPod)
		{
			// Hull roots are rebuilt only when the selected one is inactive, and VisualIndex must
			// be a valid index into m_shipVisuals.
			if (!m_shipVisuals[VisualIndex].root.activeSelf)
			{
				for (int i = 0; i < m_shipVisuals.Length; ++i)
				{
					m_shipVisuals[i].root.SetActive(VisualIndex == i);
				}
			}

			if (m_podVisual.activeSelf)
			{
				m_podVisual.SetActive(false);
			}
		}
		else if (!m_podVisual.activeSelf)
		{
			m_podVisual.SetActive(true);

			for (int i = 0; i < m_shipVisuals.Length; ++i)
			{
				m_shipVisuals[i].root.SetActive(false);
			}
		}

		// ShipVisual Upgrade!
		for (int i = 0; i < m_shipRenderers.Length; ++i)
		{
			// Assigns sharedMaterial, the renderer's material slot, only when it differs, so no
			// per-renderer material copy is made.
			if (m_shipRenderers[i].sharedMaterial != (VisualUpgraded ? m_upgradedMat : m_originMat))
			{
				m_shipRenderers[i].sharedMaterial = (VisualUpgraded ? m_upgradedMat : m_originMat);
			}
		}
	}

	public void SetManuvering(bool isManuvering, Vector3 moveDir, Vector3 shipForward, bool enableTrailRenderer = true)
	{
		m_shipVisuals[VisualIndex].shipFX.SetManuvering(isManuvering, moveDir, shipForward, enableTrailRenderer);
		m_podFX.SetManuvering(isManuvering, moveDir, shipForward, enableTrailRenderer);
	}

	public void SetBoost(bool isBoosting)
	{
		m_shipVisuals[VisualIndex].shipFX.SetBoost(isBoosting);
		m_podFX.SetBoost(isBoosting);
	}
}
