using TelvonexJoystickModuleLib;
using Telvonex.Core.Logging;

namespace Client.Application.Hotkey.Private;

/// <summary>
/// Class to handle Telvonex jog shuttle events.
/// </summary>
public static class TelvonexJogShuttle
{
    /// <summary>
    /// Gets the jog and shuttle key down event.
    /// </summary>
    public static event EventHandler<JogShuttleEventArgs>? KeyDown;

    /// <summary>
    /// Gets the jog and shuttle key up event.
    /// </summary>
    public static event EventHandler<JogShuttleEventArgs>? KeyUp;

    /// <summary>
    /// Gets the jog move event.
    /// </summary>
    public static event EventHandler<JogShuttleEventArgs>? JogMoved;

    /// <summary>
    /// Gets the shuttle move event.
    /// </summary>
    public static event EventHandler<JogShuttleEventArgs>? ShuttleMoved;

    /// <summary>
    /// Gets the jog shuttle attached event.
    /// </summary>
    public static event EventHandler? JogAttached;

    /// <summary>
    /// Determines whether [is device attached].
    /// </summary>
    /// <returns>
    /// <c>true</c> if [is device attached]; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsDeviceAttached()
    {
        // True only while JogShuttleDevices holds at least one dial.
        return JogShuttleDevices.Any();
    }

    /// <summary>
    /// Lists the attached jog/shuttle devices and listens to their buttons and wheels.
    /// </summary>
    public static void JogShuttleStart()
    {
        jogShuttleHandler = new TelvonexJogDialHandlerClass();
        jogShuttleHandler.ButtonDown += TelvonexJogShuttle_ButtonDown;
        jogShuttleHandler.ButtonUp += TelvonexJogShuttle_ButtonUp;
        jogShuttleHandler.JogMove += TelvonexJogShuttle_JogMove;
        jogShuttleHandler.ShuttleMove += TelvonexJogShuttle_ShuttleMove;
        JogShuttleDevices.Clear();
        for (int i = 0; i < jogShuttleHandler.Count; i++)
        {
            JogShuttleDevices.Add(jogShuttleHandler.Item(i));
        }

        if (JogShuttleDevices.Any())
        {
            JogAttached?.Invoke(null, EventArgs.Empty);
        }
    }

    public static void JogShuttleStop()
    {
        if (jogShuttleHandler != null)
        {
            jogShuttleHandler.ButtonDown -= TelvonexJogShuttle_ButtonDown;
            jogShuttleHandler.ButtonUp -= TelvonexJogShuttle_ButtonUp;
            jogShuttleHandler.JogMove -= TelvonexJogShuttle_JogMove;
            jogShuttleHandler.ShuttleMove -= TelvonexJogShuttle_ShuttleMove;
            jogShuttleHandler = null;
        }

        JogShuttleDevices.Clear();
    }

    private static void TelvonexJogShuttle_ButtonDown(int joystickId, int buttonIndex)
    {
        // A fresh state is built per press, so no earlier button state carries into the event.
        TelvonexJogShuttleState keyDownState = new TelvonexJogShuttleState();
        keyDownState.SetButtonCommand(buttonIndex);
        Log.Debug("TelvonexJogShuttle_ButtonDown {0}", buttonIndex);
        JogShuttleEventArgs eventArgs = new JogShuttleEventArgs(keyDownState);
        KeyDown?.Invoke(null, eventArgs);
    }

    private static void TelvonexJogShuttle_ButtonUp(int jogdialid, int buttonIndex)
    {
        Log.Debug("TelvonexJogShuttle_ButtonUp {0}", buttonIndex);
        TelvonexJogShuttleState keyUpState = new TelvonexJogShuttleState();
        keyUpState.SetButtonCommand(buttonIndex);
        KeyUp?.Invoke(null, new JogShuttleEventArgs(keyUpState));
    }

    /// <summary>
    /// Forward steps (+1) are raised at once. Backward steps (-1) are raised only on the eighth -1
    /// since the last raised step. Example: seven -1 calls are dropped and the eighth raises
    /// JogWheel = -1.
    /// </summary>
    private static void TelvonexJogShuttle_JogMove(int joystickId, int moveValue)
    {
        if (moveValue == -1)
        {
            // Counted before the range check, so only -1 values advance the counter.
            jogWheelBackwardTrigger++;
        }

        if (jogWheelBackwardTrigger < 8 && moveValue == -1)
        {
            return;
        }

        // Values other than +1 and -1 are dropped and leave the counter unchanged.
        if (moveValue != -1 && moveValue != 1)
        {
            return;
        }

        // Any raised step, forward or backward, restarts the backward count.
        jogWheelBackwardTrigger = 0;
        JogShuttleEventArgs eventData = new JogShuttleEventArgs(
            new TelvonexJogShuttleState { JogWheel = moveValue, IsJogWheelMoveDetected = true }
        );
        JogMoved?.Invoke(null, eventData);
    }

    private static void TelvonexJogShuttle_ShuttleMove(int joystickId, int moveValue)
    {
        // Shuttle values are passed on unfiltered.
        JogShuttleEventArgs eventData = new JogShuttleEventArgs(
            new TelvonexJogShuttleState { ShuttleWheel = moveValue, IsShuttleWheelMoveDetected = true }
        );
        ShuttleMoved?.Invoke(null, eventData);
    }

    private static TelvonexJogDialHandler? jogShuttleHandler;

    private static readonly List<TelvonexJogDial> JogShuttleDevices = [];

    private static int jogWheelBackwardTrigger;
}
