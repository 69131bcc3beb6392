using UnityEngine;

/// <summary>
/// A speaking character's mouth: the open mouth shows over the closed one while the typewriter
/// types.
/// </summary>
public class AdvisorMouth : MonoBehaviour
{
    [SerializeField] private GameObject                     m_openMouth;

    public void SetOpen(bool open)
    {
        this.m_openMouth.SetActive(open);
    }
}
