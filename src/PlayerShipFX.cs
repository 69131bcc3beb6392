/*
 * Switches a ship's thruster effect objects on and off to match its motion. Awake strips null
 * entries from every thruster group, so the loops in SetThrusters can read activeSelf without
 * checks. SetManuvering sorts the move direction by its signed angle to the facing and lights the
 * matching front or rear pair. SetBoost toggles the boost group. Both reach the objects only
 * through SetThrusters, which maps each EThruster flag to one group array.
 */
using System.Collections.Generic;
using UnityEngine;



public class PlayerShipFX : MonoBehaviour
{
	#region Classes

	[System.Serializable]
	private class ThrusterList
	{
		[SerializeField]
		public GameObject[] boosting = new GameObject[] { };

		[SerializeField]
		public GameObject[] leftFront = new GameObject[] { };

		[SerializeField]
		public GameObject[] leftRear = new GameObject[] { };

		[SerializeField]
		public GameObject[] rightFront = new GameObject[] { };

		[SerializeField]
		public GameObject[] rightRear = new GameObject[] { };

		[SerializeField]
		public GameObject[] trailRenderer = new GameObject[] { };

		#region Methods

		/// <summary>
		/// Rebuilds the array without null slots, walking backwards so RemoveAt never shifts an
		/// unvisited element into the current index; [A, null, B] becomes [A, B], and the ref
		/// assignment replaces the field itself.
		/// </summary>
		private void SanitizeArray(ref GameObject[] arr)
		{
			List<GameObject> objectList = new List<GameObject>(arr);
			for (int i = objectList.Count - 1; i >= 0; i--)
			{
				if (objectList[i] == null)
				{
					objectList.RemoveAt(i);
				}
			}
			arr = objectList.ToArray();
		}

		public void Sanitize()
		{
			SanitizeArray(ref boosting);
			SanitizeArray(ref leftRear);
			SanitizeArray(ref rightRear);
			SanitizeArray(ref leftFront);
			SanitizeArray(ref rightFront);
			SanitizeArray(ref trailRenderer);
		}

		#endregion
	}

	/// <summary>
	/// Bit flags let several groups be switched in one SetThrusters call; bit 0 is unused, and All
	/// is the union of the six groups, boost included.
	/// </summary>
	[System.Flags]
	private enum EThruster
	{
		None			= 0,
		Boosting		= 1 << 1,
		LeftFront		= 1 << 2,
		LeftRear		= 1 << 3,
		RightFront		= 1 << 4,
		RightRear		= 1 << 5,
		TrailRenderer	= 1 << 6,
		All				= Boosting | LeftFront | LeftRear | RightFront | RightRear | TrailRenderer,
	}

	#endregion





	[SerializeField]
	private bool m_drawDebug;

	[SerializeField]
	private float m_forwardAngleDeg = 90.0f;

	[SerializeField]
	private float m_reverseAngleDeg = 35.0f;

	[SerializeField]
	private ThrusterList m_thrusters = new ThrusterList();





	#region Unity

	private void Awake()
	{
		// Sanitize
		m_thrusters.Sanitize();
	}

	#endregion





	#region Methods

	public void SetManuvering(bool isManuvering, Vector3 moveDir, Vector3 shipForward, bool enableTrailRenderer = true)
	{
		if (isManuvering)
		{
			// Both settings are full cone widths, so they are halved for a signed angle: with the
			// defaults 90 and 35, the forward band is -45 to 45 degrees and the reverse band lies
			// within 17.5 degrees of 180.
			float fForwardAngle	= m_forwardAngleDeg * 0.5f;
			float fReverseAngle	= m_reverseAngleDeg * 0.5f;
			Vector3 rightVec	= Vector3.Cross(Vector3.up, shipForward);
			// Vector3.Angle is unsigned (0 to 180), so the side comes from the dot product with
			// cross(up, forward); Mathf.Sign returns 1 for zero, so a zero dot counts as positive.
			float fAngle = Vector3.Angle(moveDir, shipForward);
			fAngle = Mathf.Sign(Vector3.Dot(moveDir, rightVec)) * fAngle;	// With Sign

			// The trail is only switched on in the forward and sideways bands when
			// enableTrailRenderer is set, and only switched off when manoeuvring stops.
			if (fAngle >= -fForwardAngle && fAngle <= fForwardAngle)
			{
				if(enableTrailRenderer)
				{
					SetThrusters(EThruster.LeftRear | EThruster.RightRear | EThruster.TrailRenderer, true);
				}
				else
				{
					SetThrusters(EThruster.LeftRear | EThruster.RightRear, true);
				}
				SetThrusters(EThruster.LeftFront | EThruster.RightFront, false);
			}
			else if (fAngle >= 180.0f - fReverseAngle || fAngle <= -180.0f + fReverseAngle)
			{
				SetThrusters(EThruster.LeftFront | EThruster.RightFront, true);
				SetThrusters(EThruster.LeftRear | EThruster.RightRear, false);
			}
			else if (fAngle < -fForwardAngle && fAngle > -180.0f + fReverseAngle)
			{
				// Negative side past the forward band, e.g. -100 degrees, fires the diagonal pair
				// LeftFront and RightRear; the mirrored branch below turns 100 degrees into
				// LeftRear and RightFront.
				if (enableTrailRenderer)
				{
					SetThrusters(EThruster.LeftFront | EThruster.RightRear | EThruster.TrailRenderer, true);
				}
				else
				{
					SetThrusters(EThruster.LeftFront | EThruster.RightRear, true);
				}
				SetThrusters(EThruster.LeftRear | EThruster.RightFront, false);
			}
			else if (fAngle > fForwardAngle && fAngle < 180.0f - fReverseAngle)
			{
				if (enableTrailRenderer)
				{
					SetThrusters(EThruster.LeftRear | EThruster.RightFront | EThruster.TrailRenderer, true);
				}
				else
				{
					SetThrusters(EThruster.LeftRear | EThruster.RightFront, true);
				}
				SetThrusters(EThruster.LeftFront | EThruster.RightRear, false);
			}
		}
		else
		{
			// All includes the boost group, so stopping also clears boost effects.
			SetThrusters(EThruster.All, false);
		}
	}

	public void SetBoost(bool isBoosting)
	{
		if (isBoosting)
		{
			SetThrusters(EThruster.Boosting, true);
		}
		else
		{
			SetThrusters(EThruster.Boosting, false);
		}
	}

	/// <summary>
	/// Calls SetActive only on objects whose state differs. Groups missing from the mask are left
	/// untouched, which is why callers clear the opposite pair with a second call.
	/// </summary>
	private void SetThrusters(EThruster thrusters, bool on = true)
	{
		if (thrusters == EThruster.None)
			return;

		if ((thrusters & EThruster.Boosting) == EThruster.Boosting)
		{
			for (int i = 0; i < m_thrusters.boosting.Length; ++i)
			{
				if (m_thrusters.boosting[i].activeSelf != on)
				{
					m_thrusters.boosting[i].SetActive(on);
				}
			}
		}

		if ((thrusters & EThruster.LeftFront) == EThruster.LeftFront)
		{
			for (int i = 0; i < m_thrusters.leftFront.Length; ++i)
			{
				if (m_thrusters.leftFront[i].activeSelf != on)
				{
					m_thrusters.leftFront[i].SetActive(on);
				}
			}
		}

		if ((thrusters & EThruster.LeftRear) == EThruster.LeftRear)
		{
			for (int i = 0; i < m_thrusters.leftRear.Length; ++i)
			{
				if (m_thrusters.leftRear[i].activeSelf != on)
				{
					m_thrusters.leftRear[i].SetActive(on);
				}
			}
		}

		if ((thrusters & EThruster.RightFront) == EThruster.RightFront)
		{
			for (int i = 0; i < m_thrusters.rightFront.Length; ++i)
			{
				if (m_thrusters.rightFront[i].activeSelf != on)
				{
					m_thrusters.rightFront[i].SetActive(on);
				}
			}
		}

		if ((thrusters & EThruster.RightRear) == EThruster.RightRear)
		{
			for (int i = 0; i < m_thrusters.rightRear.Length; ++i)
			{
				if (m_thrusters.rightRear[i].activeSelf != on)
				{
					m_thrusters.rightRear[i].SetActive(on);
				}
			}
		}

		if ((thrusters & EThruster.TrailRenderer) == EThruster.TrailRenderer)
		{
			for (int i = 0; i < m_thrusters.trailRenderer.Length; ++i)
			{
				if (m_thrusters.trailRenderer[i].activeSelf != on)
				{
					m_thrusters.trailRenderer[i].SetActive(on);
				}
			}
		}
	}

	#endregion
}
