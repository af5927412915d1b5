// Stand-in for Rewired's Joystick (Rewired): the vibration members the game uses. No joystick is ever attached in
// the stand-in, so none is created.
namespace Rewired
{
    public sealed class Joystick
    {
        private Joystick()
        {
        }

        public bool supportsVibration { get; private set; }

        public int vibrationMotorCount { get; private set; }

        public void SetVibration(int motorIndex, float motorLevel, float duration)
        {
            // No device to drive.
        }
    }
}
