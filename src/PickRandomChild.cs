/*
 * Turns on one randomly chosen object from an inspector list each time this component is enabled,
 * and turns all of them off when disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class PickRandomChild : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> m_objects = new List<GameObject>();

    void OnEnable()
    {
        // The int overload's upper bound is exclusive, so any index from 0 to Count-1 can be
        // picked; an empty list throws here.
        GameObject obj = m_objects[UnityEngine.Random.Range(0, m_objects.Count)];
        obj.SetActive(true);
    }

    void OnDisable()
    {
        for(int n = 0; n < m_objects.Count; n++)
        {
            GameObject obj = m_objects[n];
            obj.SetActive(false);
        }
    }
}
