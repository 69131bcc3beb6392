using UnityEngine;

/// <summary>
/// NBUITweener of the local position.
/// </summary>
public class NBUITweenPosition : NBUITweener
{
    [SerializeField]
    public Vector3 m_from;
    [SerializeField]
    public Vector3 m_to;

    protected override void OnUpdate(float factor)
    {
        transform.localPosition = Vector3.Lerp(m_from, m_to, factor);
    }
}
