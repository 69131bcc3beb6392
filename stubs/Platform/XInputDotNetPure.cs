// Stand-in for XInputDotNet (XInputDotNetPure): no gamepad is connected; vibration asked of a pad is
// recorded per player and goes nowhere. Written from the project's callers.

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
        /// <summary>
        /// Last motor speeds (0..1) asked of each player's pad: [player, 0] left, [player, 1] right.
        /// </summary>
        private static readonly float[,] s_vibration = new float[4, 2];

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return new GamePadState();
        }

        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            s_vibration[(int)playerIndex, 0] = leftMotor;
            s_vibration[(int)playerIndex, 1] = rightMotor;
        }
    }
}
