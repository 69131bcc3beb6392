using UnityEngine;

/// <summary>
/// NBUITweener of the local scale.
/// </summary>
public class NBUITweenScale : NBUITweener
{
    [SerializeField]
    public Vector3 m_from = Vector3.one;
    [SerializeField]
    public Vector3 m_to = Vector3.one;

    protected override void OnUpdate(float factor)
    {
        transform.localScale = Vector3.Lerp(m_from, m_to, factor);
    }
}
