// Stand-in for the Uni Bullet Hell package: UbhSingletonMonoBehavior<T>, the one shared instance of
// a package component (the object pool, the timer). Written from the project's callers.
using UnityEngine;

/// <summary>
/// Instance is the component of type T in the scene; when there is none, an object carrying one
/// is made on first use, so the pool and the timer need no scene setup.
/// </summary>
public class UbhSingletonMonoBehavior<T> : UbhMonoBehaviour where T : MonoBehaviour
{
    private static T m_instance;

    public static T Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = FindObjectOfType<T>();
                if (m_instance == null)
                {
                    m_instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return m_instance;
        }
    }
}
