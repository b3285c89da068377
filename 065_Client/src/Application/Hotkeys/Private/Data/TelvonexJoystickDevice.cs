/*
 * Pairs a SharpDX DirectInput joystick with the state object kept for it. Both can be replaced
 * after construction.
 */
using SharpDX.DirectInput;

namespace Client.Application.Hotkeys.Private.Data
{
    public class TelvonexJoystickDevice
    {
        public TelvonexJoystickDevice(Joystick device, TelvonexJoystickState state)
        {
            JoystickDevice = device;
            JoystickState  = state;
        }

        public Joystick JoystickDevice { get; set; }

        public TelvonexJoystickState JoystickState { get; set; }
    }
}
