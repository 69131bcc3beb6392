/*
 * Holds reusable instances of one particle prefab in a free list and an active list. A coroutine
 * started in Awake runs for the object's lifetime. On each frame where growAmount is above 0, it
 * clones the prefab once, adds the inactive clone to the free list and calls the oldest queued
 * callback. InitCoroutine queues numberOf clones and waits for them. GetInstance and
 * GenerateInstanceAsync move instances to the active list and restart them, and ReleaseInstance
 * returns them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticlePool : MonoBehaviour
{
    [SerializeField]
    public ParticleSystem prefab;

    [NonSerialized]
    public List<ParticleManager.ParticleInfo> freeParticlesInfos = new List<ParticleManager.ParticleInfo>();
    [NonSerialized]
    public List<ParticleManager.ParticleInfo> activeParticlesInfos = new List<ParticleManager.ParticleInfo>();
    [NonSerialized]
    public float        lifetime    =   1.0f;

    [SerializeField]
    private int numberOf = 1;

    [SerializeField]
    public bool expandable = false;
    private float m_initProgress = 0.0f;
    public float InitProgress { get { return m_initProgress; } }

    /// <summary>
    /// Clones still to be made. InitCoroutine and GenerateInstanceAsync raise it, and GrowCoroutine
    /// lowers it by one per frame.
    /// </summary>
    protected int growAmount = 0;
    /// <summary>
    /// Callbacks waiting for a new clone, served first in first out, one per clone made.
    /// </summary>
    protected List<Action<ParticleManager.ParticleInfo>> callbackList = new List<Action<ParticleManager.ParticleInfo>>();

    public int Count { get { return freeParticlesInfos.Count + activeParticlesInfos.Count; } }

    void Awake()
    {
        StartCoroutine("GrowCoroutine");
    }

    protected virtual IEnumerator GrowCoroutine()
    {
        while (true)
        {
            if (growAmount > 0)
            {
                ParticleSystem  _particle   =    (Instantiate(prefab.gameObject, Vector3.zero, Quaternion.identity) as GameObject).GetComponent<ParticleSystem>();
                // Count is read before the clone is added, so with 3 instances already in the pool
                // the new one gets the suffix _0003.
                _particle.name = prefab.name + "_" + Count.ToString("0000");
                _particle.transform.parent = transform;
                _particle.gameObject.SetActive(false);

                ParticleManager.ParticleInfo info = new ParticleManager.ParticleInfo();
                info.rootParticle       = _particle;
                info.childrenParticles  = _particle.GetComponentsInChildren<ParticleSystem>(true);

                freeParticlesInfos.Add(info);
                if(callbackList.Count > 0)
                {
                    callbackList[0](info);
                    callbackList.RemoveAt(0);
                }

                --growAmount;
            }

            yield return null;
        }
    }

    public IEnumerator InitCoroutine()
    {
        m_initProgress = 0.0f;
        if (prefab == null)
        {
            Debug.LogError(name + "::ParticlePool.Awake() : No particle prefab set.");
            yield break;
        }

        if (numberOf <= 0)
        {
            Debug.LogWarning(name + "::ParticlePool.Awake() : Number of instances <= 0 (" + numberOf + ") - is this intentional?");
            yield break;
        }

        name = prefab.name + "_Pool";
        // The prefab's duration becomes the lifetime after which ParticleManager releases a
        // non-looping instance.
        lifetime = prefab.duration;
        // Growth is one clone per frame, so a pool of 5 takes at least 5 frames to fill.
        growAmount += numberOf;

        for(int i=0; i < numberOf; ++i)
        {
            // The instance is normally already added to the free list by GrowCoroutine, so this
            // callback only adds it when it is missing.
            callbackList.Add(delegate(ParticleManager.ParticleInfo info)
            {
                if (!freeParticlesInfos.Contains(info))
                    freeParticlesInfos.Add(info);
            });
        }

        while (growAmount > 0)
            yield return null;
        
        // extra growth - just to be sure
        if(Count < numberOf)
        {
            // The missing count is queued again and waited on before progress is set to 1.
            growAmount += numberOf - Count;            
            Debug.LogError("ERROR: ParticlePool not growing enough instances.");
        }
        
        while(growAmount > 0)
            yield return null;

        m_initProgress = 1.0f;
    }

    /// <summary>
    /// Returns null when nothing is free. Otherwise it moves the first free instance to the active
    /// list, stamps the start time and game state, and restarts the root and every child system
    /// from time 0 with cleared particles. The object stays inactive for the caller to enable.
    /// </summary>
    public ParticleManager.ParticleInfo GetInstance()
    {
        // no instance left
        if (freeParticlesInfos.Count <= 0)
        {
            return null;
        }

        activeParticlesInfos.Add(freeParticlesInfos[0]);
        freeParticlesInfos.RemoveAt(0);

        ParticleManager.ParticleInfo    info    =   activeParticlesInfos[activeParticlesInfos.Count - 1];
        info.startTime = Time.time;
        info.startState = MainGameController.State;
        info.isPaused = false;
        info.rootParticle.Stop();
        info.rootParticle.time = 0.0f;
        info.rootParticle.Clear(true);
        info.rootParticle.Play();

        foreach (ParticleSystem child in info.childrenParticles)
        {
            child.Stop();
            child.time = 0.0f;
            child.Clear(true);
            child.Play();
        }

        return info;
    }


    /// <summary>
    /// Delivers an instance through callback at once when one is free, and null when the pool is
    /// empty and not expandable. Otherwise it comes after GrowCoroutine makes one more clone, when
    /// the callback takes the first free instance and restarts it as GetInstance does.
    /// </summary>
    public void GenerateInstanceAsync(Action<ParticleManager.ParticleInfo> callback)
    {
        if (freeParticlesInfos.Count <= 0)
        {
            if(expandable == true)
            {
                callbackList.Add(
                    delegate(ParticleManager.ParticleInfo callbackObj)
                    {
                        ParticleManager.ParticleInfo aux = freeParticlesInfos[0];
                        freeParticlesInfos.RemoveAt(0);
                        activeParticlesInfos.Add(aux);
                        ParticleManager.ParticleInfo    info    =   activeParticlesInfos[activeParticlesInfos.Count - 1];
                        info.startTime = Time.time;
                        info.startState = MainGameController.State;
                        info.isPaused = false;
                        info.rootParticle.Stop();
                        info.rootParticle.time = 0.0f;
                        info.rootParticle.Clear(true);
                        info.rootParticle.Play();
                        
                        foreach (ParticleSystem child in info.childrenParticles)
                        {
                            child.Stop();
                            child.time = 0.0f;
                            child.Clear(true);
                            child.Play();
                        }

                        if (callback != null)
                            callback(info);
                    }
                );
                ++growAmount;
                return;
            }
            else
            {
                Debug.LogWarning( "ParticleManager.GenerateInstanceAsync() : "+ name+ " is not expandable.");
                if (callback != null)
                    callback(null);
                return;
            }
        }
        else
        {
            ParticleManager.ParticleInfo info = GetInstance();
            if (callback != null)
                callback(info);
        }
    }

    /// <summary>
    /// Reparents the instance under the pool and deactivates it, undoing ParticleManager's
    /// attachment, before it returns to the free list.
    /// </summary>
    public void ReleaseInstance(ParticleManager.ParticleInfo info)
    {
        info.rootParticle.transform.parent = transform;
        info.rootParticle.gameObject.SetActive(false);

        activeParticlesInfos.Remove(info);
        freeParticlesInfos.Add(info);
    }

    public IEnumerator Clear()
    {
        for (int i=0; i<activeParticlesInfos.Count; ++i)
        {
            ReleaseInstance(activeParticlesInfos[i]);
            // ReleaseInstance shrinks the active list, so the index steps back to reach each
            // entry.
            --i;
        }

        // After the end of the frame, every instance object is destroyed and the free list
        // emptied, leaving Count at 0.
        yield return new WaitForEndOfFrame();

        for (int i = 0; i < freeParticlesInfos.Count; ++i)
        {
            Destroy(freeParticlesInfos[i].rootParticle.gameObject);
        }

        freeParticlesInfos.Clear();
    }

    #region Registering editor changes

    /// <summary>
    /// Keeps the object's name matching the prefab whenever the editor draws gizmos.
    /// </summary>
    void OnDrawGizmos()
    {
        if (prefab != null)
        {
            gameObject.name = prefab.name;
        }
    }

    #endregion
}
