using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Trigger circle that SalvageManager keeps on the player ship. Salvage entering it is pulled
/// toward the ship every physics step and collected once it is close enough. The circle's radius is
/// the attract radius.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(CircleCollider2D))]
public class SalvageAttractor : MonoBehaviour
{
    #region Attributes
    [SerializeField, Tooltip("Pull toward the ship, as acceleration in units per second squared.")]
    private float m_attractForce = 20f;
    [SerializeField, Tooltip("Salvage this close to the ship is collected.")]
    private float m_collectDistance = 0.5f;

    [HideInInspector]
    public Rigidbody2D rigidbody;

    private CircleCollider2D m_attractArea;
    /// <summary>
    /// Salvage inside the attract radius, being pulled in.
    /// </summary>
    private List<Salvage> m_attractedSalvage = new List<Salvage>();
    #endregion

    #region Accessors
    public float AttractRadius
    {
        get { return m_attractArea.radius; }
        set { m_attractArea.radius = value; }
    }
    #endregion

    #region Unity Functions
    void Awake()
    {
        rigidbody = GetComponent<Rigidbody2D>();
        m_attractArea = GetComponent<CircleCollider2D>();
        // Moved onto the ship by SalvageManager and only sensing, so physics never pushes it.
        rigidbody.isKinematic = true;
        m_attractArea.isTrigger = true;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        Salvage salvage = col.GetComponent<Salvage>();
        if (salvage != null && !m_attractedSalvage.Contains(salvage))
        {
            m_attractedSalvage.Add(salvage);
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        Salvage salvage = col.GetComponent<Salvage>();
        if (salvage != null)
        {
            m_attractedSalvage.Remove(salvage);
        }
    }

    void FixedUpdate()
    {
        // Pickups stay where they are outside gameplay, as SalvageManager freezes them.
        if (MainGameController.State != MainGameController.EState.GamePlay)
        {
            return;
        }

        for (int i = m_attractedSalvage.Count - 1; i >= 0; --i)
        {
            Salvage salvage = m_attractedSalvage[i];
            // Freed by its lifetime or collected meanwhile.
            if (!salvage.gameObject.activeInHierarchy || !salvage.m_collider.enabled)
            {
                m_attractedSalvage.RemoveAt(i);
                continue;
            }

            Vector2 toShip = rigidbody.position - salvage.m_rigidbody.position;
            if (toShip.magnitude <= m_collectDistance)
            {
                m_attractedSalvage.RemoveAt(i);
                salvage.Collect();
            }
            else
            {
                salvage.m_rigidbody.AddForce(toShip.normalized * m_attractForce * salvage.m_rigidbody.mass);
            }
        }
    }
    #endregion

    #region Public Functions
    /// <summary>
    /// Forgets every pulled salvage; SalvageManager frees the pickups themselves.
    /// </summary>
    public void ClearAllSalvage()
    {
        m_attractedSalvage.Clear();
    }
    #endregion
}
