// Stand-in for the SharpDX.DirectInput enumerations the client names (values as in DirectInput's dinput.h).
using System;

namespace SharpDX.DirectInput
{
    public enum DeviceClass
    {
        All = 0,
        Device = 1,
        Pointer = 2,
        Keyboard = 3,
        GameControl = 4,
    }

    [Flags]
    public enum DeviceEnumerationFlags
    {
        AllDevices = 0,
        AttachedOnly = 1,
        ForceFeedback = 256,
    }

    public enum DeviceType
    {
        Device = 17,
        Mouse = 18,
        Keyboard = 19,
        Joystick = 20,
        Gamepad = 21,
        Driving = 22,
        Flight = 23,
        FirstPerson = 24,
        ControlDevice = 25,
        ScreenPointer = 26,
        Remote = 27,
        Supplemental = 28,
    }

    [Flags]
    public enum CooperativeLevel
    {
        Exclusive = 1,
        NonExclusive = 2,
        Foreground = 4,
        Background = 8,
        NoWinKey = 16,
    }

    /// <summary>
    /// The kinds of a device object (DIDFT_*); Telvonex is the name the client uses for DIDFT_AXIS.
    /// </summary>
    [Flags]
    public enum DeviceObjectTypeFlags
    {
        All = 0,
        RelativeAxis = 1,
        AbsoluteAxis = 2,
        Telvonex = 3,
        PushButton = 4,
        ToggleButton = 8,
        Button = 12,
        PointOfViewController = 16,
    }
}
