using UnityEngine;

/// <summary>
/// One entry of Health.m_playParticleAtCertainHealth: the particle plays once when health falls to
/// or below healthPercentage (0 to 1). An entry at 0 is the death particle.
/// </summary>
[System.Serializable]
public class ParticleAtHealth
{
    public float healthPercentage;
    public GameObject particle;
}
