using UnityEngine;

/// <summary>
/// A scout. When the player comes within its sight during GamePlay it calls in a scout battle
/// (ScoutSpawnerController.Spawn) once and flies off.
/// </summary>
public class EnemyScoutBase : MonoBehaviour
{
    [SerializeField] private float  m_sightRange = 15f;

    private bool                    m_reported;

    /// <summary>
    /// A scout taken from the pool has reported nothing yet.
    /// </summary>
    void OnEnable()
    {
        this.m_reported = false;
    }

    void Update()
    {
        if (this.m_reported || MainGameController.State != MainGameController.EState.GamePlay || MainGameController.IsScreenLocked)
        {
            return;
        }
        if ((PlayerShip.GetTransform().position - transform.position).sqrMagnitude > this.m_sightRange * this.m_sightRange)
        {
            return;
        }
        this.m_reported = true;
        ScoutSpawnerController.Spawn();
        gameObject.SendMessage("OnDisappear");
    }
}
