/*
 * Clears any trail left from an object's previous use each time it is enabled, such as when a pool
 * reuses it.
 */
using UnityEngine;

public class TrailRendererReset : MonoBehaviour
{

    private TrailRenderer m_trailRenderer;

    // Use this for initialization
    void Awake()
    {

        m_trailRenderer = GetComponent<TrailRenderer>();


    }

    void OnEnable()
    {
        if (m_trailRenderer != null)
        {

            m_trailRenderer.Clear();
        }
    }
}
