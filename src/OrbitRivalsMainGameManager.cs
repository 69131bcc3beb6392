/*
 * Runs a two-player orbit duel. It spins a planet, launches each player's ship from a turret, and
 * lets one later key press boost the ship. The press after that removes the ship, as do a crash
 * key, leaving the edge circle, or a call from elsewhere. Ships come from ObjectPoolManager by
 * prefab name. A free instance is taken at once, or one is generated asynchronously with the same
 * launch callback. The static PlayerCrashed reaches state through the instance stored in Start. It
 * empties a player's slot and starts that player's cooldown, which Update counts down.
 */
using UnityEngine;

public class OrbitRivalsMainGameManager : MonoBehaviour
{
    private static OrbitRivalsMainGameManager m_instance;

    [SerializeField]
    private GameObject fromPlanet;
    [SerializeField]
    private float fromPlanetRotateSpeed = 1f;

    [SerializeField]
    private GameObject player1Turret;
    [SerializeField]
    private GameObject player2Turret;

    [SerializeField]
    private GameObject player1ShipPrefab;
    [SerializeField]
    private GameObject player2ShipPrefab;

    [SerializeField]
    private float playerFireCooldown = 5f;
    private float player1CooldownTimer = 0f;
    private float player2CooldownTimer = 0f;

    private PooledObject player1 = null;
    private Rigidbody2D player1Rigidbody = null;
    private bool player1Boosted = false;

    private PooledObject player2 = null;
    private Rigidbody2D player2Rigidbody = null;
    private bool player2Boosted = false;

    [SerializeField]
    private float m_maxChargedForce = 20f;
    [SerializeField]
    private float m_maxChargedTime = 2f;
    [SerializeField]
    private float m_maxBoostForce = 200f;

    [SerializeField]
    private float m_edgeRadius = 200f;

    private void Start()
    {
        // The first manager to start becomes the instance that PlayerCrashed uses, so
        // PlayerCrashed must not run before any manager's Start.
        if (m_instance == null)
        {
            m_instance = this;
        }
        else if (m_instance != this)
        {
            Destroy(gameObject);
            Debug.LogError("Duplicate " + name + " has been deleted!");
        }

        ObjectPoolManager.StartLoading();
    }

    private void Update()
    {
        // Rotate adds fromPlanetRotateSpeed degrees around z on every frame, not per second, so
        // the spin rate follows the frame rate.
        fromPlanet.transform.Rotate(new Vector3(0f, 0f, fromPlanetRotateSpeed));

        // The timers keep falling below zero while idle; only the check for zero or less matters.
        // After a crash sets one to 5, about 300 frames at 60 fps pass before a relaunch.
        player1CooldownTimer -= Time.deltaTime;
        player2CooldownTimer -= Time.deltaTime;

        // Each press of Return moves player 1 one step: launch when no ship exists, then a single
        // boost, then self-destruct. Because of the else, Backspace is ignored in a frame where
        // Return was pressed.
        if (Input.GetKeyDown(KeyCode.Return))
        {
            if (player1 == null)
            {
                if (player1CooldownTimer <= 0f)
                {
                    // Both the immediate and the asynchronous path run this callback. A null
                    // result leaves the slot empty, so a later press can try again.
                    System.Action<PooledObject> launch = pooledObj =>
                    {
                        if (pooledObj != null)
                        {
                            player1 = pooledObj;
                            player1Rigidbody = player1.GetComponentInChildren<Rigidbody2D>();
                            // A ship taken back from the pool still moves as it did when released.
                            player1Rigidbody.velocity = Vector2.zero;
                            // With the default force mode, a force applied in a single frame gives
                            // only a small push along the turret's up axis, unlike the impulse
                            // used for the boost.
                            player1Rigidbody.AddForce(m_maxChargedForce * player1Turret.transform.up);
                            player1Boosted = false;
                        }
                    };
                    // A released ship is taken back first; the pool grows only when none is free.
                    PooledObject freeShip = ObjectPoolManager.GetObjectInstance(player1ShipPrefab.name, null, player1Turret.transform.position, player1Turret.transform.rotation, Vector3.one);
                    if (freeShip != null)
                    {
                        launch(freeShip);
                    }
                    else
                    {
                        ObjectPoolManager.GenerateObjectInstanceAsync(player1ShipPrefab.name, null, player1Turret.transform.position, player1Turret.transform.rotation, Vector3.one, launch);
                    }
                }
            }
            else
            {
                if (!player1Boosted)
                {
                    // The impulse adds velocity along the current direction of travel; 200 on a
                    // body of mass 1 adds 200 units per second. A ship at rest gets no boost, but
                    // the flag is still set.
                    player1Rigidbody.AddForce(m_maxBoostForce * player1Rigidbody.velocity.normalized, ForceMode2D.Impulse);
                    player1Boosted = true;
                }
                else
                {
                    // A third press destroys the player's own ship, which also starts the relaunch
                    // cooldown.
                    PlayerCrashed(player1.gameObject);
                }
            }
        }
        else if (Input.GetKeyDown(KeyCode.Backspace))
        {
            if (player1 != null)
            {
                PlayerCrashed(player1.gameObject);
            }
        }

        // Player 2 follows the same launch, boost and destroy cycle, using KeypadEnter, with
        // KeypadPlus as the crash key.
        if (Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            if (player2 == null)
            {
                if (player2CooldownTimer <= 0f)
                {
                    System.Action<PooledObject> launch = pooledObj =>
                    {
                        if (pooledObj != null)
                        {
                            player2 = pooledObj;
                            player2Rigidbody = player2.GetComponentInChildren<Rigidbody2D>();
                            player2Rigidbody.velocity = Vector2.zero;
                            player2Rigidbody.AddForce(m_maxChargedForce * player2Turret.transform.up);
                            player2Boosted = false;
                        }
                    };
                    PooledObject freeShip = ObjectPoolManager.GetObjectInstance(player2ShipPrefab.name, null, player2Turret.transform.position, player2Turret.transform.rotation, Vector3.one);
                    if (freeShip != null)
                    {
                        launch(freeShip);
                    }
                    else
                    {
                        ObjectPoolManager.GenerateObjectInstanceAsync(player2ShipPrefab.name, null, player2Turret.transform.position, player2Turret.transform.rotation, Vector3.one, launch);
                    }
                }
            }
            else
            {
                if (!player2Boosted)
                {
                    player2Rigidbody.AddForce(m_maxBoostForce * player2Rigidbody.velocity.normalized, ForceMode2D.Impulse);
                    player2Boosted = true;
                }
                else
                {
                    PlayerCrashed(player2.gameObject);
                }
            }
        }
        else if (Input.GetKeyDown(KeyCode.KeypadPlus))
        {
            if (player2 != null)
            {
                PlayerCrashed(player2.gameObject);
            }
        }

        if (player1 != null)
        {
            // The ship's up axis is turned to face along its velocity in the XY plane.
            player1.transform.rotation = Quaternion.LookRotation(Vector3.forward, player1Rigidbody.velocity);

            // Comparing squared lengths avoids a square root: with a radius of 200, any distance
            // from the world origin whose square reaches 40000 counts as a crash.
            if (player1.transform.position.sqrMagnitude >= m_edgeRadius * m_edgeRadius)
            {
                PlayerCrashed(player1.gameObject);
            }
        }

        if (player2 != null)
        {
            player2.transform.rotation = Quaternion.LookRotation(Vector3.forward, player2Rigidbody.velocity);

            if (player2.transform.position.sqrMagnitude >= m_edgeRadius * m_edgeRadius)
            {
                PlayerCrashed(player2.gameObject);
            }
        }
    }

    /// <summary>
    /// Matches the given object against each player's pooled ship; any other object is ignored. A
    /// match releases the ship to the pool, clears the slot so the next key press launches again,
    /// and starts the cooldown.
    /// </summary>
    public static void PlayerCrashed(GameObject player)
    {
        if (m_instance.player1 != null && player == m_instance.player1.gameObject)
        {
            m_instance.player1.ReleaseInstance();
            m_instance.player1 = null;
            m_instance.player1CooldownTimer = m_instance.playerFireCooldown;
        }
        else if (m_instance.player2 != null && player == m_instance.player2.gameObject)
        {
            m_instance.player2.ReleaseInstance();
            m_instance.player2 = null;
            m_instance.player2CooldownTimer = m_instance.playerFireCooldown;
        }
    }

    /// <summary>
    /// Draws the same origin-centred edge circle that Update tests against.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(Vector3.zero, m_edgeRadius);
    }
}
