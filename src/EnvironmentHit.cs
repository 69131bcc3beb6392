/*
 * Plays the hit particle and the 3D sound for an obstacle hit, at the given contact point and
 * surface normal. Each effect is skipped when its field is unassigned, and the particle is
 * requested by its system's name.
 */
using UnityEngine;

/// <summary>
/// 環境障害物にあたった際のパーティクル、音を表示するクラス
/// </summary>
public class EnvironmentHit : MonoBehaviour
{
    /// <summary>
    /// あたり判定に関する情報
    /// </summary>
    public struct Argument
    {
        public Vector3 position;
        public Vector3 normal;
    }

    // パーティクルシステム
    public ParticleSystem particles;
    // 効果音
    public AudioClip audio;

    // パーティクルを再生する
    public void playParticles(Argument a)
    {
        if (particles != null)
            ParticleManager.PlayParticle(particles.name, a.position, a.normal);

        if (audio != null)
            SoundManager.Play3DSound(audio, a.position, 1, false, 1, 1f, 10, AudioRolloffMode.Logarithmic, 0, 0, SoundManager.EImportantLevel.Low);
    }
}
