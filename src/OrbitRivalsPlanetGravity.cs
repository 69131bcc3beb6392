/*
 * While a Player-tagged object stays inside this planet's trigger circle, pulls it toward the
 * centre with a force that falls linearly from m_maxGravityForce to zero at the scaled collider
 * radius.
 */
using UnityEngine;

public class OrbitRivalsPlanetGravity : MonoBehaviour
{
    private CircleCollider2D m_collider;

    [SerializeField]
    private float m_maxGravityForce = 1f;

    void Awake()
    {
        m_collider = GetComponent<CircleCollider2D>();
    }

    private void OnTriggerStay2D(Collider2D collider)
    {
        if (collider.CompareTag("Player"))
        {
            float distance = (collider.transform.position - transform.position).magnitude;

            // Only the x scale is used. Example: radius 1, scale 10, distance 5 gives (1 - 5/10) *
            // 1 = 0.5.
            float correctedGravityForce = (1f - distance / (m_collider.radius * transform.lossyScale.x)) * m_maxGravityForce;

            var r = collider.GetComponent<Rigidbody2D>();
            r.AddForce((transform.position - collider.transform.position).normalized * correctedGravityForce);
        }
    }
}
