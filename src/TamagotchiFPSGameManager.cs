using UnityEngine;

/// <summary>
/// Runs the first-person handheld minigame. FPSMiniGameOnCollision reports what the player's shots
/// and the enemies touch: a shot enemy scores, an enemy reaching the player costs a life and flashes
/// the hit indicator for the side it came from, and a picked-up crate gives one random supply. The
/// game ends when the lives run out.
/// </summary>
public class TamagotchiFPSGameManager : TamagotchiMinigameBase
{
    #region Enums
    /// <summary>
    /// Side of the player an enemy hit from; indexes m_hitIndicators.
    /// </summary>
    public enum HitDirection
    {
        forward,
        behind,
        left,
        right
    }
    #endregion

    #region Attributes
    [Header("FPS")]
    [SerializeField]
    private float m_scorePerKill = 10f;
    [SerializeField]
    private float m_scorePerItem = 5f;
    [SerializeField]
    private int m_maxLives = 3;
    [SerializeField]
    private UILabel m_livesLabel;
    [SerializeField, Tooltip("One indicator per HitDirection, in its order.")]
    private GameObject[] m_hitIndicators = new GameObject[0];
    [SerializeField]
    private float m_hitIndicatorDuration = 0.5f;

    private int m_lives;
    private float[] m_hitIndicatorTimers;
    /// <summary>
    /// The last enemy reported killed and the frame it was reported in: a shot and an enemy can
    /// report the same collision twice, and it must score once.
    /// </summary>
    private int m_lastKilledEnemyID;
    private int m_lastKillFrame = -1;
    /// <summary>The arena's moving bodies (the enemy, the crate) and where and how each game starts them.</summary>
    private Rigidbody[] m_bodies;
    private Vector3[] m_bodyStartPositions;
    private Vector3[] m_bodyStartVelocities;
    #endregion

    #region MonoBehaviour Functions
    protected override void Awake()
    {
        m_hitIndicatorTimers = new float[m_hitIndicators.Length];
        m_lives = m_maxLives;
        UpdateLivesLabel();
        m_bodies = m_gamePlayRoot.GetComponentsInChildren<Rigidbody>(true);
        m_bodyStartPositions = new Vector3[m_bodies.Length];
        m_bodyStartVelocities = new Vector3[m_bodies.Length];
        for (int i = 0; i < m_bodies.Length; ++i)
        {
            m_bodyStartPositions[i] = m_bodies[i].transform.localPosition;
            m_bodyStartVelocities[i] = m_bodies[i].velocity;
        }
        base.Awake();
    }

    protected override void GamePlayUpdate()
    {
        for (int i = 0; i < m_hitIndicators.Length; ++i)
        {
            if (m_hitIndicatorTimers[i] > 0f)
            {
                m_hitIndicatorTimers[i] -= Time.deltaTime;
                if (m_hitIndicatorTimers[i] <= 0f)
                {
                    m_hitIndicators[i].SetActive(false);
                }
            }
        }
        base.GamePlayUpdate();
    }
    #endregion

    #region Public Functions
    public void EnemyKilled(int enemyInstanceID)
    {
        if (State != EState.GamePlay || (enemyInstanceID == m_lastKilledEnemyID && Time.frameCount == m_lastKillFrame))
        {
            return;
        }
        m_lastKilledEnemyID = enemyInstanceID;
        m_lastKillFrame = Time.frameCount;

        Score += m_scorePerKill;
        PlayBeep(TamagotchiBeepType.Other);
    }

    public void EnemyHitPlayer(HitDirection direction)
    {
        if (State != EState.GamePlay)
        {
            return;
        }

        if ((int)direction < m_hitIndicators.Length)
        {
            m_hitIndicators[(int)direction].SetActive(true);
            m_hitIndicatorTimers[(int)direction] = m_hitIndicatorDuration;
        }

        m_lives--;
        UpdateLivesLabel();
        PlayBeep(TamagotchiBeepType.LeftRight);

        if (m_lives <= 0)
        {
            // The base ends the game and saves the high score.
            base.EnemyHitPlayer(null);
        }
    }

    /// <summary>
    /// Scores and gives food, drink or entertainment with equal odds.
    /// </summary>
    public void ItemCollected()
    {
        if (State != EState.GamePlay)
        {
            return;
        }

        Score += m_scorePerItem;
        switch (Random.Range(0, 3))
        {
            case 0:
                FoodCollected();
                break;
            case 1:
                DrinkCollected();
                break;
            default:
                EntertainmentCollected();
                break;
        }
        PlayBeep(TamagotchiBeepType.UpDown);
    }
    #endregion

    #region Private Functions
    /// <summary>
    /// Back to full lives with every hit indicator hidden, and the enemy and the crate back where
    /// they started, moving as they started.
    /// </summary>
    protected override void Reset()
    {
        m_lives = m_maxLives;
        UpdateLivesLabel();
        for (int i = 0; i < m_hitIndicators.Length; ++i)
        {
            m_hitIndicators[i].SetActive(false);
            m_hitIndicatorTimers[i] = 0f;
        }
        for (int i = 0; i < m_bodies.Length; ++i)
        {
            m_bodies[i].transform.localPosition = m_bodyStartPositions[i];
            m_bodies[i].velocity = m_bodyStartVelocities[i];
        }
        base.Reset();
    }

    private void UpdateLivesLabel()
    {
        if (m_livesLabel != null)
        {
            m_livesLabel.text = m_lives.ToString();
        }
    }
    #endregion
}
