/*
 * Creates one copy of the particle manager prefab set in the inspector when this object wakes, and
 * gives the copy the prefab's name instead of Unity's "(Clone)" suffix.
 */
using System;
using UnityEngine;

public class GameController : MonoBehaviour
{
    [SerializeField]
    private InitList m_initList = new InitList();

    #region Initialization

    private void Awake()
    {
        UnityEngine.Object      _obj = null;
        _obj = Instantiate(m_initList.particleManagerPrefab);
        _obj.name = m_initList.particleManagerPrefab.name;
    }

    [System.Serializable]
    private class InitList
    {
        [SerializeField]
        public ParticleManager particleManagerPrefab;
    }
    #endregion
}
