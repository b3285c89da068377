/*
 * Holds one jog-shuttle reading: the shuttle and jog wheel values with their move flags, and seven
 * button flags that this class can set but never clear.
 */
using Telvonex.Core.Logging;


namespace Client.Application.Hotkey;

public class TelvonexJogShuttleState
{
    private const int MaxNbrOfSupportedButtons = 7;
    private readonly bool[] buttonCommands = new bool[MaxNbrOfSupportedButtons];

    public int ShuttleWheel
    { get; set; }
    public bool IsShuttleWheelMoveDetected
    { get; set; }

    public int JogWheel
    { get; set; }

    public bool IsJogWheelMoveDetected
    { get; set; }

    public bool IsButtonCommandDetected
    { get; set; }

    public bool[] GetButtonCommands()
    {
        // Returns the backing array itself rather than a copy, so callers see and can change the
        // stored flags.
        return buttonCommands;
    }

    public void SetButtonCommand(int index)
    {
        if (index < MaxNbrOfSupportedButtons)
        {
            buttonCommands[index] = true;
            IsButtonCommandDetected = true;
        }
        else
        {
            // An index of seven or more is logged and ignored, and IsButtonCommandDetected is left
            // unchanged.
            Log.Info("Index {0} out of range", index);
        }
    }
}
