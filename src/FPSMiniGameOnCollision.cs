/*
 * Reacts to physics and character-controller contacts by matching the other collider's tag against
 * an inspector-set list of tag/behaviour pairs and running each matching behaviour. Results go to
 * the shared game manager: enemy kills by instance ID, item pickups, and hits on the player sorted
 * into one of four directions by EnemyHitPlayer. Objects taken out of play are moved to a shared
 * far-off position and then deactivated. Both event handlers walk the whole list, so two entries
 * with the same tag both fire.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Collider))]
public class FPSMiniGameOnCollision : MonoBehaviour {

    [Serializable]
    public enum Behaviour
    {
        incrementScore,
        enemyHitPlayer,
        destroyBullet,
        collectItem
    }

    [System.Serializable]
    public struct CollisionMask
    {
        public string tag;
        public Behaviour behaviour;
    }

    //oh! this makes a GUI for an array that can be expanded and collapsed :)
    [Tooltip("The objects you want this object to interact with.")]
    [SerializeField]
    CollisionMask[] m_collisionMasks;
    [SerializeField]
    private TamagotchiFPSGameManager m_FPSManagerInstance;
    /// <summary>
    /// Shared parking spot for removed objects; they are moved here before SetActive(false), so a
    /// later reactivation starts far from play until something repositions them.
    /// </summary>
    private static Vector3 storePos = new Vector3(-10000.0f, -10000.0f, -10000.0f);

    void OnCollisionEnter(Collision collisionInfo)
    {
        for (int i = 0; i < m_collisionMasks.Length; i++)
        {
            // Tag comparison is exact and case-sensitive, and the loop does not stop at the first
            // match.
            if (collisionInfo.collider.tag == m_collisionMasks[i].tag)
            {
                switch (m_collisionMasks[i].behaviour)
                {
                    case Behaviour.incrementScore:
                        {
                            // Both the hit object and this object are removed: the other's
                            // instance ID goes to the manager, then each is parked and
                            // deactivated.
                            m_FPSManagerInstance.EnemyKilled(collisionInfo.gameObject.GetInstanceID());
                            collisionInfo.gameObject.transform.localPosition = storePos;
                            collisionInfo.gameObject.SetActive(false);
                            gameObject.transform.localPosition = storePos;
                            gameObject.SetActive(false);
                            break;
                        }
                    case Behaviour.enemyHitPlayer:
                        {
                            // Direction from the other object's position to the first contact
                            // point, later compared against that object's own forward and right
                            // axes.
                            Vector3 dir = (collisionInfo.contacts[0].point - collisionInfo.transform.position).normalized;
                            EnemyHitPlayer(dir, collisionInfo.transform.forward, collisionInfo.transform.right);
                            break;
                        }
                    case Behaviour.destroyBullet:
                        {
                            gameObject.transform.localPosition = storePos;
                            gameObject.SetActive(false);
                            break;
                        }

                    case Behaviour.collectItem:
                        {
                            // Here the item is only reported; the controller-hit path below also
                            // parks and deactivates it.
                            m_FPSManagerInstance.ItemCollected();
                            break;
                        }
                }
            }
        }
    }

    /// <summary>
    /// Same tag matching for a CharacterController moving into a collider; only the enemy-hit and
    /// pickup behaviours are handled here, and the other behaviours do nothing.
    /// </summary>
    void OnControllerColliderHit(ControllerColliderHit collisionInfo)
    {
        for (int i = 0; i < m_collisionMasks.Length; i++)
        {
            if (collisionInfo.collider.tag == m_collisionMasks[i].tag)
            {
                switch (m_collisionMasks[i].behaviour)
                {
                    case Behaviour.enemyHitPlayer:
                        {
                            Vector3 dir = (collisionInfo.point - collisionInfo.transform.position).normalized;
                            EnemyHitPlayer(dir, collisionInfo.transform.forward, collisionInfo.transform.right);
                            break;
                        }

                    case Behaviour.collectItem:
                        {
                            m_FPSManagerInstance.ItemCollected();
                            collisionInfo.gameObject.transform.localPosition = storePos;
                            collisionInfo.gameObject.SetActive(false);
                            break;
                        }
                }
            }
        }
    }

    /// <summary>
    /// Picks the dominant axis by comparing absolute dot products, then uses its sign. Example: dir
    /// (0.6,0,0.8), forward (0,0,1), right (1,0,0) gives 0.8 against 0.6, so forward. Equal
    /// magnitudes fall to the right/left branch, and a zero right dot there gives left.
    /// </summary>
    void EnemyHitPlayer(Vector3 dir, Vector3 forward, Vector3 right)
    {
        TamagotchiFPSGameManager.HitDirection type;

        float dotForward = Vector3.Dot(dir, forward);
        float dotRight = Vector3.Dot(dir, right);

        float absDotF = Mathf.Abs(dotForward);
        float absDotR = Mathf.Abs(dotRight);

        if (absDotF > absDotR)
        {
            if (dotForward > 0.0f)
            {
                type = TamagotchiFPSGameManager.HitDirection.forward;
            }
            else
            {
                type = TamagotchiFPSGameManager.HitDirection.behind;
            }
        }
        else
        {
            if (dotRight > 0.0f)
            {
                type = TamagotchiFPSGameManager.HitDirection.right;
            }
            else
            {
                type = TamagotchiFPSGameManager.HitDirection.left;
            }
        }
        
        m_FPSManagerInstance.EnemyHitPlayer(type);
    }
}
