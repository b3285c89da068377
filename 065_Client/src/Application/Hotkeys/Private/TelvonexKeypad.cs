/*
 * Forwards keypad button down and up callbacks as a single KeypadUpdate event carrying the button
 * index and a pressed flag, and switches per-button backlights. Backlight calls do nothing when no
 * device is held. An ArgumentException from the device is logged rather than rethrown.
 */
using System;
using TelvonexJoystickModuleLib;
using Telvonex.Core.Logging;

namespace Client.Application.Hotkeys.Private
{
  public static class TelvonexKeypad
  {
    private static readonly TelvonexKeyPadHandler keypadHandler = new TelvonexKeyPadHandlerClass();
    private static TelvonexKeyPad keypadDevice;

    public static event EventHandler<KeypadEventArgs> KeypadUpdate;

    public static void SetBacklightOn(int buttonIndex)
    {
      if (IsDeviceAttached())
      {
        try
        {
          keypadDevice.SetBackLight(buttonIndex, true);
        }
        catch (ArgumentException ex)
        {
          // Only indices 12 to 16 are treated as backlit; any other index adds this extra line,
          // and the general error is logged in both cases.
          if (buttonIndex < 12 || buttonIndex > 16)
          {
            Log.Error("Specified button does not support backlight");
          }
          Log.Error("Error enabling Keypad backlight" + ex);
        }
      }
    }

    public static void SetBacklightOff(int buttonIndex)
    {
      if (IsDeviceAttached())
      {
        try
        {
          keypadDevice.SetBackLight(buttonIndex, false);
        }
        catch (ArgumentException ex)
        {
          if (buttonIndex < 12 || buttonIndex > 16)
          {
            Log.Error("Specified button does not support backlight");
          }
          Log.Error("Error disabling Keypad backlight" + ex);
        }
      }
    }

    public static bool IsDeviceAttached()
    {
      return (keypadDevice != null); 
    }

    private static void TelvonexKeypad_ButtonDown(int keypadId, int buttonIndex)
    {
      // With no subscribers the callback neither raises the event nor logs.
      if (KeypadUpdate != null)
      {
        KeypadUpdate(null, new KeypadEventArgs(buttonIndex, true));
        Log.Debug("TelvonexKeypad_ButtonDown {0}", buttonIndex);
      }
    }

    private static void TelvonexKeypad_ButtonUp(int keypadId, int buttonIndex)
    {
      if (KeypadUpdate != null)
      {
        KeypadUpdate(null, new KeypadEventArgs(buttonIndex, false));
        Log.Debug("TelvonexKeypad_ButtonUp {0}", buttonIndex);
      }
    }
  }
}
