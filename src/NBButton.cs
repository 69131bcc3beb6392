using UnityEngine;

/// <summary>
/// One mapped button of NBInputManager: a keyboard key and a joystick button, either of which
/// works.
/// </summary>
public class NBButton
{
    /// <summary>
    /// The keyboard key first, then the joystick button.
    /// </summary>
    public KeyCode[] keys;

    public NBButton(KeyCode key, KeyCode joystickButton)
    {
        keys = new KeyCode[] { key, joystickButton };
    }

    /// <summary>
    /// True while any of the keys is held.
    /// </summary>
    public bool GetButton()
    {
        for (int i = 0; i < keys.Length; ++i)
        {
            if (Input.GetKey(keys[i])) return true;
        }
        return false;
    }

    /// <summary>
    /// True in the frame any of the keys went down.
    /// </summary>
    public bool GetButtonDown()
    {
        for (int i = 0; i < keys.Length; ++i)
        {
            if (Input.GetKeyDown(keys[i])) return true;
        }
        return false;
    }

    /// <summary>
    /// True in the frame any of the keys was let go.
    /// </summary>
    public bool GetButtonUp()
    {
        for (int i = 0; i < keys.Length; ++i)
        {
            if (Input.GetKeyUp(keys[i])) return true;
        }
        return false;
    }
}
