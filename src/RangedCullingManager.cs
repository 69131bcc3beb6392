/*
 * Holds every registered RangedCulling and, during gameplay, checks a small batch per frame
 * against the player ship's distance in round-robin order. In-range objects are enabled;
 * out-of-range ones are disabled, offered to returnToPoolCheck and have their particles released.
 * The next start index is kept between frames, so the whole list is covered over several frames.
 * The static registration methods go through m_instance, so they need this singleton to have run
 * Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class RangedCullingManager : MonoBehaviour 
{
    public const float c_minDistForCull = 60.0f;    
    const float c_minDistForCullSqrd = 3600.0f;

    /// <summary>
    /// Returns the live list itself, so changes by callers affect culling.
    /// </summary>
    public static List<RangedCulling> RegisteredObject { get { return m_instance.m_rangeCulledObjects; } }

    static RangedCullingManager m_instance;
    bool m_cameraExists = false;

    int m_cullIndexStart = 0;
    const int m_cullCountPerTick = 5;
    public bool rangedCullingOn = true;

    [SerializeField]
    List<RangedCulling> m_rangeCulledObjects = new List<RangedCulling>( 100 );
    public const float c_frustumExpansion = 10.0f;

    void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;

            if (MainGameController.Exists) {
                MainGameController.MakeChildOf(gameObject);
            }
        }
        else if (m_instance != this)
        {
            Destroy(gameObject);
            Debug.LogError("Duplicate " + name + " has been deleted!");
        }
    }

    void UpdateRangedCulling()
    {
        if( m_rangeCulledObjects.Count <= 0 )
        {
            return;
        }

        int l_rangedCulled = m_cullIndexStart;

        // The inclusive bound visits six entries per frame: with 4 objects and start 3 it checks
        // 3, 0, 1, 2, 3, 0 and stores 1, so short lists see repeats.
        for( int i = 0; i <= m_cullCountPerTick; i++ )
        {
            // Wraps to the start so the batch continues from the list's head.
            if( l_rangedCulled >= m_rangeCulledObjects.Count )
            {
                l_rangedCulled = 0;
            }

            if( l_rangedCulled < 0 || l_rangedCulled >= m_rangeCulledObjects.Count )
            {
                l_rangedCulled++;
                continue;
            }

            RangedCulling l_rangeCulled = m_rangeCulledObjects[l_rangedCulled];

            if( l_rangeCulled != null )
            {
                Vector3 l_rangeCulledPosition = l_rangeCulled.GetCachedTransform().position;
                // Holds the plain radius; it is squared in the comparison below.
                float l_radiusSquared = l_rangeCulled.m_radius;
                if( (PlayerShip.GetTransform().position - l_rangeCulledPosition).sqrMagnitude < l_radiusSquared * l_radiusSquared )
                {
                   
                    l_rangeCulled.SetComponentsEnabled( true );
                }
                else
                {
                    l_rangeCulled.SetComponentsEnabled( false );
                    l_rangeCulled.returnToPoolCheck();
                    ParticleManager.ReleaseAllParticlesAttached(l_rangeCulled.gameObject);
                }
            }

            l_rangedCulled = l_rangedCulled + 1;
        }

        m_cullIndexStart = l_rangedCulled;
    }

    void Update()
    {
        // Culling only advances in GamePlay state when the controller exists, and not while the
        // screen is locked.
        if( MainGameController.Exists
         && MainGameController.State != MainGameController.EState.GamePlay
         )
        {
            return;
        }
        if( MainGameController.IsScreenLocked ) return;


        if (rangedCullingOn)
        {
            UpdateRangedCulling();
        }
    }

    void OnDestroy()
    {
        // A deleted duplicate leaves the shared list untouched.
        if (m_instance != this)
        {
            return;
        }

        ClearRangeCulledObjects();
    }

    /// <summary>
    /// Called automatically by the object.
    /// </summary>
    public static void RegisterRangeCulledObject( RangedCulling _object )
    {
        // There is no duplicate check; an object registered twice is checked twice per cycle and
        // List.Remove drops only one entry.
        m_instance.m_rangeCulledObjects.Add( _object );
    }

    public static void UnregisterRangeCulledObject( RangedCulling _object )
    {
        m_instance.m_rangeCulledObjects.Remove( _object );
        ParticleManager.ReleaseAllParticlesAttached(_object.gameObject);
    }

    public static void ClearRangeCulledObjects()
    {
        m_instance.m_rangeCulledObjects.Clear();
    }
}
