/*
 * Holds one snapshot of joystick input: three axis values, flags telling which kinds of input were
 * detected, and three 12-entry button arrays. The arrays hold pressed state, press events and
 * release events. The setters ignore any index of 12 or more, and the down and up setters also
 * raise the matching detected flag.
 */
namespace Client.Application.Hotkeys.Private.Data
{
  public class TelvonexJoystickState
  {
    private const int MaxNbrOfSupportedButtons = 12;
    private readonly bool[] buttons = new bool[MaxNbrOfSupportedButtons];
    private readonly bool[] buttonDowns = new bool[MaxNbrOfSupportedButtons];
    private readonly bool[] buttonUps = new bool[MaxNbrOfSupportedButtons];

    public int X { get; set; }
    public int Y { get; set; }
    public int Z { get; set; }
    public bool IsMoveDetected { get; set; }
    public bool IsZoomDetected { get; set; }
    public bool IsButtonDownDetected { get; set; }
    public bool IsButtonUpDetected { get; set; }

    /// <summary>
    /// Returns the internal array itself, so writes by the caller change this state.
    /// </summary>
    public bool[] GetButtons()
    {
      return buttons;
    }

    public void SetButton(int index, bool pressed)
    {
      // Only the upper bound is checked, so callers must pass a non-negative index; indices 12 and
      // above are dropped silently.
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

    public bool IsButtonPressed(int index)
    {
      // Gives false rather than throwing for indices 12 and above.
      return index < MaxNbrOfSupportedButtons && buttons[index];
    }
  }
}
