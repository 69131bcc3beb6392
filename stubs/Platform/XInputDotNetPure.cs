// Stand-in for XInputDotNet (XInputDotNetPure): no gamepad is connected; vibration asked of a pad goes
// nowhere. Written from the project's callers.

namespace XInputDotNetPure
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four,
    }

    /// <summary>
    /// A pad's state: never connected here.
    /// </summary>
    public struct GamePadState
    {
        public bool IsConnected
        {
            get { return false; }
        }
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return new GamePadState();
        }

        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
        }
    }
}
