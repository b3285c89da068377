/*
 * Turns jog-shuttle device callbacks into static events. Button presses and wheel moves raise
 * JogShuttleUpdate, and button releases raise KeyUp. Each event carries a newly built
 * TelvonexJogShuttleState and a null sender. IsDeviceAttached only reports whether a device object
 * is held.
 */
using System;
using TelvonexJoystickModuleLib;
using Telvonex.Core.Logging;
using Client.Application.Hotkeys.Private.Data;

namespace Client.Application.Hotkeys.Private
{
  public static class TelvonexJogShuttle
  {
    private static readonly TelvonexJogDialHandlerClass JogShuttleHandler = new TelvonexJogDialHandlerClass();
    private static TelvonexJogDial jogShuttleDevice;
    /// <summary>
    /// Counts backward jog steps since the last forwarded jog event.
    /// </summary>
    private static int jogWheelBackwardTrigger;

    public static event EventHandler<JogShuttleEventArgs> JogShuttleUpdate;
    public static event EventHandler<JogShuttleEventArgs> KeyUp;

    public static bool IsDeviceAttached()
    {
      return jogShuttleDevice != null; 
    }

    private static void TelvonexJogShuttle_ButtonDown(int joystickId, int buttonIndex)
    {
      var jogshuttleState = new TelvonexJogShuttleState();
      jogshuttleState.SetButtonCommand(buttonIndex);
      Log.Debug("TelvonexJogShuttle_ButtonDown {0}", buttonIndex);
      if (JogShuttleUpdate != null)
        JogShuttleUpdate(null, new JogShuttleEventArgs(jogshuttleState));
    }

    /// <summary>
    /// Unlike the down callback, this builds the state only when KeyUp has subscribers.
    /// </summary>
    private static void TelvonexJogShuttle_ButtonUp(int jogdialid, int buttonIndex)
    {
      Log.Debug("TelvonexJogShuttle_ButtonUp {0}", buttonIndex);
      if (KeyUp != null)
      {
        var jogshuttleState = new TelvonexJogShuttleState();
        jogshuttleState.SetButtonCommand(buttonIndex);
        KeyUp(null, new JogShuttleEventArgs(jogshuttleState));
      }
    }

    private static void TelvonexJogShuttle_JogMove(int joystickId, int moveValue)
    {
      if (moveValue == -1)
        jogWheelBackwardTrigger++;
     
      // Forward steps pass at once, while backward steps are forwarded only every eighth time.
      // With the counter at 0, seven -1 calls return early, and the eighth reaches 8 and fires.
      // Any other value, such as 2, never fires.
      if ((jogWheelBackwardTrigger < 8 || moveValue != -1)
          && moveValue != 1)
      {
        return;
      }

      // Resetting here also discards a partial backward count when a +1 fires.
      jogWheelBackwardTrigger = 0;
      var jogshuttleState = new TelvonexJogShuttleState();
      jogshuttleState.JogWheel = moveValue;
      jogshuttleState.IsJogWheelMoveDetected = true;
      if (JogShuttleUpdate != null)
        JogShuttleUpdate(null, new JogShuttleEventArgs(jogshuttleState));
    }

    private static void TelvonexJogShuttle_ShuttleMove(int joystickId, int moveValue)
    {
      var jogshuttleState = new TelvonexJogShuttleState();
      jogshuttleState.ShuttleWheel = moveValue;
      jogshuttleState.IsShuttleWheelMoveDetected = true;
      if (JogShuttleUpdate != null)
        JogShuttleUpdate(null, new JogShuttleEventArgs(jogshuttleState));
    }

  }
}
