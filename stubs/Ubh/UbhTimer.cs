// Stand-in for the Uni Bullet Hell package: UbhTimer, the bullet clock that the game pauses outside
// gameplay. Written from the project's callers.
using UnityEngine;

/// <summary>
/// Bullet time: it runs with the frame time and stands still while paused.
/// </summary>
public class UbhTimer : UbhSingletonMonoBehavior<UbhTimer>
{
    private bool m_paused;

    /// <summary>
    /// Seconds of bullet time this frame: Time.deltaTime, or 0 while paused.
    /// </summary>
    public float DeltaTime
    {
        get { return m_paused ? 0f : Time.deltaTime; }
    }

    public void Pause()
    {
        m_paused = true;
    }

    public void Resume()
    {
        m_paused = false;
    }
}
