// Stand-in for the Uni Bullet Hell package: UbhManager, the scene settings object (only whether the
// background scales to fit the screen). Written from the project's callers.

/// <summary>
/// Scene-wide Ubh settings.
/// </summary>
public class UbhManager : UbhMonoBehaviour
{
    /// <summary>
    /// UbhBackground scales itself to cover the camera view when this is on.
    /// </summary>
    public bool _ScaleToFit;
}
