namespace Client.Application.Hotkeys
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.Core.Logging;

    using TelvonexJoystickModuleLib;

    /// <summary>
    /// Handles communication with the Telvonex keypad.
    /// </summary>
    public static class TelvonexKeypad
    {
        /// <summary>
        /// Only buttons 12 to 16 inclusive have a backlight; other indexes are logged as errors and
        /// ignored.
        /// </summary>
        private const int FirstBacklightButtonIndex = 12;

        private const int LastBacklightButtonIndex = 16;

        private static TelvonexKeyPadHandler keypadHandler;

        private static List<TelvonexKeyPad> keypadDevices;

        public static event EventHandler<KeypadEventArgs> KeypadUpdate;

        public static event EventHandler<KeypadEventArgs> KeyDown;

        public static event EventHandler<KeypadEventArgs> KeyUp;

        /// <summary>
        /// Command that turns on the backlight of the specified button.
        /// </summary>
        /// <param name="buttonIndex">
        /// Index of the button whose backlight will be turned on.
        /// </param>
        public static void SetBacklightOn(int buttonIndex)
        {
            // With no keypad attached the request is silently dropped, not logged as an error.
            if (!IsDeviceAttached())
            {
                return;
            }

            if (buttonIndex >= FirstBacklightButtonIndex && buttonIndex <= LastBacklightButtonIndex)
            {
                // The same button is lit on every attached keypad, so several keypads always show
                // the same backlight state.
                keypadDevices.ForEach(keypad => keypad.SetBackLight(buttonIndex, true));
            }
            else
            {
                Log.Error("Specified button does not support backlight");
            }
        }

        /// <summary>
        /// Command that turns off the backlight of the specified button.
        /// </summary>
        /// <param name="buttonIndex">
        /// Index of the button whose backlight will be turned off.
        /// </param>
        public static void SetBacklightOff(int buttonIndex)
        {
            if (!IsDeviceAttached())
            {
                return;
            }

            if (buttonIndex >= FirstBacklightButtonIndex && buttonIndex <= LastBacklightButtonIndex)
            {
                keypadDevices.ForEach(keypad => keypad.SetBackLight(buttonIndex, false));
            }
            else
            {
                Log.Error("Specified button does not support backlight");
            }
        }

        /// <summary>
        /// Lists the attached keypads and listens to their buttons.
        /// </summary>
        public static void KeypadStart()
        {
            keypadHandler = new TelvonexKeyPadHandlerClass();
            keypadHandler.ButtonDown += TelvonexKeypad_ButtonDown;
            keypadHandler.ButtonUp += TelvonexKeypad_ButtonUp;
            keypadDevices = new List<TelvonexKeyPad>();
            for (int i = 0; i < keypadHandler.Count; i++)
            {
                keypadDevices.Add(keypadHandler.Item(i));
            }
        }

        public static void KeypadStop()
        {
            if (keypadHandler != null)
            {
                keypadHandler.ButtonDown -= TelvonexKeypad_ButtonDown;
                keypadHandler.ButtonUp -= TelvonexKeypad_ButtonUp;
                keypadHandler = null;
            }

            keypadDevices = new List<TelvonexKeyPad>();
        }

        /// <summary>
        /// Returns true when at least one keypad is in the device list.
        /// </summary>
        public static bool IsDeviceAttached()
        {
            return keypadDevices.Any();
        }

        /// <summary>
        /// Handles keydown event from the keypad it then calls KeypadUpdate and KeyDown.
        /// </summary>
        /// <param name="keypadId">The keypad Id.</param>
        /// <param name="buttonIndex">The key that was pressed.</param>
        private static void TelvonexKeypad_ButtonDown(int keypadId, int buttonIndex)
        {
            Log.Debug("TelvonexKeypad_ButtonDown {0}", buttonIndex);

            // KeypadUpdate is raised before KeyDown, so listeners to both see the general update
            // first.
            KeypadUpdate?.Invoke(null, new KeypadEventArgs(buttonIndex, true));

            KeyDown?.Invoke(null, new KeypadEventArgs(buttonIndex, true));
        }

        /// <summary>
        /// Handles keyup event from the keypad it then calls KeypadUpdate and KeyUp.
        /// </summary>
        /// <param name="keypadId">The keypad Id.</param>
        /// <param name="buttonIndex">The key that was released.</param>
        private static void TelvonexKeypad_ButtonUp(int keypadId, int buttonIndex)
        {
            Log.Debug("TelvonexKeypad_ButtonUp {0}", buttonIndex);

            // KeypadUpdate is raised before KeyUp, mirroring the order used for button down.
            KeypadUpdate?.Invoke(null, new KeypadEventArgs(buttonIndex, false));

            KeyUp?.Invoke(null, new KeypadEventArgs(buttonIndex, false));
        }
    }
}
