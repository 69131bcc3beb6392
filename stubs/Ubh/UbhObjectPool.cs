// Stand-in for the Uni Bullet Hell package: UbhObjectPool, the pool the bullets are taken from and
// returned to, with the project's own DestroyAllBulletsInSolarSystem. Written from the project's
// callers.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps every object it made, by prefab. A released object is deactivated and handed out again by
/// the next GetGameObject of its prefab. Each object taken also remembers the solar system the
/// player was in, so leaving a system can release that system's bullets.
/// </summary>
public class UbhObjectPool : UbhSingletonMonoBehavior<UbhObjectPool>
{
    private Dictionary<GameObject, List<GameObject>> m_pooledObjects = new Dictionary<GameObject, List<GameObject>>();
    private Dictionary<GameObject, int> m_solarSystemOfObject = new Dictionary<GameObject, int>();

    /// <summary>
    /// An inactive object of the prefab, placed and activated, or a new one when none is free or
    /// <paramref name="forceInstantiate"/> is set (pre-warming fills the pool that way). Null for a
    /// null prefab.
    /// </summary>
    public GameObject GetGameObject(GameObject goPrefab, Vector3 position, Quaternion rotation, bool forceInstantiate = false)
    {
        if (goPrefab == null)
        {
            return null;
        }

        List<GameObject> pooled;
        if (!m_pooledObjects.TryGetValue(goPrefab, out pooled))
        {
            pooled = new List<GameObject>();
            m_pooledObjects.Add(goPrefab, pooled);
        }

        GameObject go = forceInstantiate ? null : pooled.Find(o => !o.activeSelf);
        if (go == null)
        {
            go = Instantiate(goPrefab, position, rotation);
            pooled.Add(go);
        }
        else
        {
            go.transform.position = position;
            go.transform.rotation = rotation;
        }
        go.SetActive(true);

        m_solarSystemOfObject[go] = SolarSystemManager.CurrentSolarSystemIndex;
        return go;
    }

    /// <summary>
    /// Deactivates the object so the pool can hand it out again; with <paramref name="destroy"/>
    /// it is destroyed and leaves the pool instead.
    /// </summary>
    public void ReleaseGameObject(GameObject go, bool destroy = false)
    {
        if (destroy)
        {
            foreach (List<GameObject> pooled in m_pooledObjects.Values)
            {
                pooled.Remove(go);
            }
            m_solarSystemOfObject.Remove(go);
            Destroy(go);
            return;
        }
        go.SetActive(false);
    }

    /// <summary>
    /// Releases every active object taken while the player was in the system being left
    /// (<paramref name="prevSolarSystemIndex"/>), before the move to
    /// <paramref name="solarSystemIndex"/>.
    /// </summary>
    public void DestroyAllBulletsInSolarSystem(int prevSolarSystemIndex, int solarSystemIndex)
    {
        foreach (KeyValuePair<GameObject, int> pair in m_solarSystemOfObject)
        {
            if (pair.Value == prevSolarSystemIndex && pair.Key.activeSelf)
            {
                ReleaseGameObject(pair.Key);
            }
        }
    }
}
