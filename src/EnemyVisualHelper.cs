using UnityEngine;

/// <summary>
/// Keeps an enemy's art upright while its body turns: the art is not rotated, and is mirrored to
/// look left or right the way the body faces.
/// </summary>
public class EnemyVisualHelper : MonoBehaviour
{
    [SerializeField] private Transform  m_visual;

    public void UpdateVisual()
    {
        this.m_visual.rotation = Quaternion.identity;
        Vector3 scale = this.m_visual.localScale;
        scale.x = Mathf.Abs(scale.x) * (transform.up.x < 0f ? -1f : 1f);
        this.m_visual.localScale = scale;
    }
}
