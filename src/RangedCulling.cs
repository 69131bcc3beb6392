/*
 * Switches an object's renderers, listed behaviours, child particle objects and 2D colliders on or
 * off depending on whether the player ship is within m_radius. Awake adds what it finds to the
 * inspector lists, prunes nulls and duplicates, and in play mode runs a first check. Later checks
 * come from RangeCheck or from RangedCullingManager, which holds registered objects and calls
 * SetComponentsEnabled on a few of them each frame. Unregistering leaves the object fully enabled,
 * and enter or exit callbacks fire on every call rather than only on a change.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[ExecuteInEditMode]
public class RangedCulling : MonoBehaviour {
    public delegate void RangeCallback();
    public RangeCallback enterRangeCallback;
    public RangeCallback exitRangeCallback;

    /// <summary>
    /// Written twice per call; it ends true after a disable and false after an enable.
    /// </summary>
    public bool m_currentlyCulled;
    public List<Renderer> m_rendererToDisable = new List<Renderer>();
    public List<Behaviour> m_componentsToDisable = new List<Behaviour>();
    public List<GameObject> m_childrenToDisable = new List<GameObject>();
    /// <summary>
    /// Compared squared against the ship's distance, so 1.5 means 2.25 in squared units; the
    /// selected-object gizmo draws this sphere.
    /// </summary>
    public float m_radius = 1.5f;
    private Transform m_cachedTransform;
    public float despawnTime = 15.0f;
    public PooledObject pooledObject;
    public float despawnTimer;
    private float m_despawnTimer;
    private EnemyAI enemyAI;
    private Health health;

    /// <summary>
    /// Gathered once in Awake, so colliders added later are never toggled.
    /// </summary>
    private Collider2D[] m_colliders;

    /// <summary>
    /// Cached on first use; the manager reads the position through this on every visit.
    /// </summary>
    public Transform GetCachedTransform()
    {
        if( m_cachedTransform == null )
        {
            m_cachedTransform = gameObject.transform;    
        }
        return m_cachedTransform;
    }

    void Awake()
    {
        // Without the includeInactive flag only renderers on active objects are found, so children
        // inactive at Awake are not toggled.
        Renderer[] l_renderers = GetComponentsInChildren<Renderer>();
        for( int i = 0; i < l_renderers.Length; i++ )
        {
            if( m_rendererToDisable.Contains( l_renderers[i] ) == false )
            {
                m_rendererToDisable.Add( l_renderers[i] );
            }
        }

        ParticleSystem[] l_particleSystems = GetComponentsInChildren<ParticleSystem>();
        for( int i = 0; i < l_particleSystems.Length; i++ )
        {
            // This object itself is excluded, because deactivating it would also switch off this
            // component.
            if( l_particleSystems[i].gameObject != gameObject && m_childrenToDisable.Contains( l_particleSystems[i].gameObject ) == false )
            {
                m_childrenToDisable.Add( l_particleSystems[i].gameObject );
            }
        }

        health = GetComponent<Health>();
        if( health != null && m_componentsToDisable.Contains( health ) == false)
        {
            m_componentsToDisable.Add( health );
        }

        enemyAI = GetComponent<EnemyAI>();
        if ( enemyAI != null && m_componentsToDisable.Contains( enemyAI ) == false )
        {
            m_componentsToDisable.Add( enemyAI );
        }

        EnemyScoutBase l_enemyScoutBase = GetComponent<EnemyScoutBase>();
        if( l_enemyScoutBase != null && m_componentsToDisable.Contains( l_enemyScoutBase ) == false )
        {
            m_componentsToDisable.Add(l_enemyScoutBase);
        }

        // After RemoveAt the next item shifts into slot i, so i is stepped back to recheck it;
        // nulls at 0 and 1 are both removed. Destroyed objects also compare equal to null here.
        for( int i=0; i<m_componentsToDisable.Count; ++i )
        {
            if( m_componentsToDisable[i] == null )
            {
                m_componentsToDisable.RemoveAt( i );
                i--;
            }
        }

        for( int i=0; i<m_rendererToDisable.Count; ++i )
        {
            if( m_rendererToDisable[i] == null )
            {
                m_rendererToDisable.RemoveAt( i );
                i--;
            }
        }

        for( int i=0; i<m_childrenToDisable.Count; ++i )
        {
            if( m_childrenToDisable[i] == null )
            {
                m_childrenToDisable.RemoveAt( i );
                i--;
            }
        }

        m_colliders = GetComponentsInChildren<Collider2D>();
        // Distinct drops repeats that were already in the inspector lists; the Contains checks
        // above only guard new additions.
        m_componentsToDisable = m_componentsToDisable.Distinct().ToList();
        m_rendererToDisable = m_rendererToDisable.Distinct().ToList();
        m_childrenToDisable = m_childrenToDisable.Distinct().ToList();

        // Runs in edit mode too because of ExecuteInEditMode, but only play mode does the check.
        if( Application.isPlaying )
            RangeCheck();
    }

    /// <summary>
    /// When the player enters the sphere around this object it will enable the renderer and attached behaviors.
    /// When the player leaves the sphere it will disable them.
    /// </summary>
    public void RangeCheck()
    {
        // Inclusive test: a ship exactly m_radius away counts as in range here, while the
        // manager's strict comparison counts it as out of range.
        if( (PlayerShip.GetTransform().position - transform.position).sqrMagnitude <= m_radius*m_radius  )
        {
            SetComponentsEnabled( true );
        }
        else
        {
            SetComponentsEnabled( false );
        }
    }

    /// <summary>
    /// Register with the range culling manager to have the range checked automatically.
    /// </summary>
    public void RegisterRangedCulling()
    {
        if( Application.isPlaying == false )
            return;

        RangedCullingManager.RegisterRangeCulledObject( this );
        RangeCheck();
    }

    public void UnRegisterRangedCulling()
    {
        if( Application.isPlaying == false )
            return;

        RangedCullingManager.UnregisterRangeCulledObject( this );
        // Nothing checks the range after this, so the object stays enabled until registered again
        // or checked directly.
        SetComponentsEnabled( true );
    }

    void OnDestroy()
    {
        if( Application.isPlaying == false )
            return;

        // The manager's Remove does nothing if the object was never registered, and attached
        // particles are released either way.
        RangedCullingManager.UnregisterRangeCulledObject( this );
    }

    /// <summary>
    /// There is no early return when the state already matches, so every call reapplies all toggles
    /// and fires the matching callback again.
    /// </summary>
    public void SetComponentsEnabled( bool _enabled )
    {
        m_currentlyCulled = _enabled;

        if( _enabled )
        {
            for( int i=0; i<m_componentsToDisable.Count; i++ )
            {
                if( m_componentsToDisable[i] != null )
                m_componentsToDisable[i].enabled = true;
            }

            for( int i=0; i<m_rendererToDisable.Count; i++ )
            {
                if( m_rendererToDisable[i] != null )
                    m_rendererToDisable[i].enabled = true;
            }

            for( int i=0; i<m_childrenToDisable.Count; i++ )
            {
                if( m_childrenToDisable[i] != null )
                    m_childrenToDisable[i].SetActive( true );
            }

            for( int i = 0; i < m_colliders.Length; i++ )
            {
                if( m_colliders[i] != null )
                m_colliders[i].enabled = true;
            }

            if( enterRangeCallback != null )
            {
                enterRangeCallback();
            }

            m_currentlyCulled = false;
        }
        else if( _enabled == false )
        {
            for( int i=0; i<m_componentsToDisable.Count; i++ )
            {
                if( m_componentsToDisable[i] != null )
                    m_componentsToDisable[i].enabled = false;
            }

            for( int i=0; i<m_rendererToDisable.Count; i++ )
            {
                if( m_rendererToDisable[i] != null )
                    m_rendererToDisable[i].enabled = false;
            }

            for( int i=0; i<m_childrenToDisable.Count; i++ )
            {
                if( m_childrenToDisable[i] != null )
                    m_childrenToDisable[i].SetActive( false );
            }

            for (int i = 0; i < m_colliders.Length; i++)
            {
                if (m_colliders[i] != null)
                    m_colliders[i].enabled = false;
            }

            if( exitRangeCallback != null )
            {
                exitRangeCallback();
            }

            m_currentlyCulled = true;
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere( transform.position, m_radius );
    }

    public void returnToPoolCheck()
    {
        if (enemyAI != null && enemyAI.m_isSplitObject)
        {
            // Unregisters from the manager in play mode before the split enemy is handed to
            // cullObject.
            OnDestroy();
            enemyAI.cullObject();
        }
    }
}
