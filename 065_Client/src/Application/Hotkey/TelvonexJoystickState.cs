/*
 * Holds one joystick reading: the X, Y and Z axes, move and zoom flags, and three 16-slot button
 * arrays for held buttons, presses and releases. Setters ignore any index of 16 or more.
 * SetButtonDown and SetButtonUp also raise the matching detected flag, while SetButton does not.
 */
using TelvonexJoystickModuleLib;

using Telvonex.Core.Logging;


namespace Client.Application.Hotkey;

public class TelvonexJoystickState
{
    private const int MaxNbrOfSupportedButtons = 16;
    private readonly bool[] buttons = new bool[MaxNbrOfSupportedButtons];
    private readonly bool[] buttonDowns = new bool[MaxNbrOfSupportedButtons];
    private readonly bool[] buttonUps = new bool[MaxNbrOfSupportedButtons];

    public int X
    { get; set; }

    public int Y
    { get; set; }

    public int Z
    { get; set; }

    public bool IsMoveDetected
    { get; set; }

    public bool IsZoomDetected
    { get; set; }

    public bool IsButtonDownDetected
    { get; set; }

    public bool IsButtonUpDetected
    { get; set; }

    /// <summary>
    /// Scans buttonDowns from slot 0 and returns the first pressed index, or -1 if none is pressed.
    /// For example, with downs at 3 and 9 it returns 3, so later presses in the same reading are
    /// not reported here.
    /// </summary>
    public int ButtonDownIndex
    {
        get
        {
            for (int i = 0; i <= (buttonDowns.Length - 1); i++)
            {
                if (buttonDowns[i])
                {
                    return i;
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// Each Get method returns the backing array itself, so writes made through the returned array
    /// change this state.
    /// </summary>
    public bool[] GetButtons()
    {
        return buttons;
    }

    public void SetButton(int index, bool pressed)
    {
        if (index < MaxNbrOfSupportedButtons)
        {
            buttons[index] = pressed;
        }
    }

    public bool[] GetButtonDowns()
    {
        return buttonDowns;
    }

    public bool[] GetButtonUps()
    {
        return buttonUps;
    }

    public void SetButtonDown(int index)
    {
        if (index < MaxNbrOfSupportedButtons)
        {
            buttonDowns[index] = true;
            IsButtonDownDetected = true;
        }
    }

    public void SetButtonUp(int index)
    {
        if (index < MaxNbrOfSupportedButtons)
        {
            buttonUps[index] = true;
            IsButtonUpDetected = true;
        }
    }

    /// <summary>
    /// Returns false for an index of 16 or more instead of throwing.
    /// </summary>
    public bool IsButtonPressed(int index)
    {
        if (index < MaxNbrOfSupportedButtons)
        {
            return buttons[index];
        }
        return false;
    }
}
