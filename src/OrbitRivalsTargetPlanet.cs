/*
 * On a collision with a Player-tagged object, a planet marked as the target logs a win. Any other
 * planet reports a crash, which releases the ship.
 */
using UnityEngine;

public class OrbitRivalsTargetPlanet : MonoBehaviour
{
    [SerializeField]
    private bool m_isTarget;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.CompareTag("Player"))
        {
            if (m_isTarget)
            {
                Debug.Log("WIN!!!");
            }
            else
            {
                OrbitRivalsMainGameManager.PlayerCrashed(collision.gameObject);
            }
        }
    }
}
