// Stand-in for the gamepad library (XInputDotNetPure); there is no pad. SetVibration only keeps the
// last values so they can be read back.
namespace XInputDotNetPure
{
    public enum PlayerIndex { One }

    public static class GamePad
    {
        public static PlayerIndex LastPlayerIndex { get; private set; }
        public static float LeftMotor { get; private set; }
        public static float RightMotor { get; private set; }

        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            LastPlayerIndex = playerIndex;
            LeftMotor = leftMotor;
            RightMotor = rightMotor;
        }
    }
}
