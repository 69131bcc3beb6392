/*
 * Each time the component is enabled, deactivates the target with probability chance and activates
 * it otherwise; 0.5 gives even odds.
 */
using UnityEngine;

public class EnableRandom : MonoBehaviour {
    [SerializeField]
    public GameObject m_gameObject;

    [SerializeField]
    public float chance = 0.5f;

    void OnEnable() {
        if (Random.value < chance)
        {
            m_gameObject.SetActive(false);
        }
        else
        {
            m_gameObject.SetActive(true);
        }
    }
}
