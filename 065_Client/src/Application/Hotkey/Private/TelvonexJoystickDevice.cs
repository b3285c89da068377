using SharpDX.DirectInput;

namespace Client.Application.Hotkey.Private;

/// <summary>
/// Class to wrap a physical joystick.
/// </summary>
public class TelvonexJoystickDevice
{
    /// <summary>
    /// Initializes a new instance of the <see cref="TelvonexJoystickDevice"/> class.
    /// </summary>
    /// <param name="device">The device.</param>
    /// <param name="state">The state.</param>
    /// <param name="isSpaceMouse">A flag indicating SpaceMouse usage.</param>
    public TelvonexJoystickDevice(Joystick device, TelvonexJoystickState state, bool isSpaceMouse = false)
    {
        // JoystickState holds the last filtered state, which the next poll compares against.
        // IsSpaceMouse selects SpaceMouse scaling and filter values in FilterInput.
        JoystickDevice = device;
        JoystickState = state;
        IsSpaceMouse = isSpaceMouse;
    }

    /// <summary>
    /// Gets or sets the joystick device.
    /// </summary>
    public Joystick JoystickDevice { get; set; }

    /// <summary>
    /// Gets or sets the joystick state.
    /// </summary>
    public TelvonexJoystickState JoystickState { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether device is a SpaceMouse.
    /// </summary>
    public bool IsSpaceMouse { get; set; }
}
