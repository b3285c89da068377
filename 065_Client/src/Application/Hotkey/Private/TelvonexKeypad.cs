using TelvonexJoystickModuleLib;
using Telvonex.Core.Logging;

namespace Client.Application.Hotkey.Private;

/// <summary>
/// Class to handle Telvonex Keypad events.
/// </summary>
public static class TelvonexKeypad
{
    /// <summary>
    /// Gets the keypad key down event.
    /// </summary>
    public static event EventHandler<KeypadEventArgs>? KeyDown;

    /// <summary>
    /// Gets the keypad key up event.
    /// </summary>
    public static event EventHandler<KeypadEventArgs>? KeyUp;

    /// <summary>
    /// Gets the keypad attached event.
    /// </summary>
    public static event EventHandler? KeypadAttached;

    /// <summary>
    /// Set display text row.
    /// </summary>
    /// <param name="row">Row to use.</param>
    /// <param name="text">The text to show.</param>
    /// <param name="alignment">Text alignment on row.</param>
    /// <param name="keypadId">Id in the bus of the physical device to address.</param>
    public static void SetDisplayTextRow(
        int row,
        string text,
        KEYPAD_DISPLAY_ALLIGNMENT alignment,
        int keypadId = -1
    )
    {
        // An Id that matches no keypad, including the default -1, sends the row to every keypad
        // instead of none.
        TelvonexKeyPad? keypad = KeypadDevices.FirstOrDefault(k => k.Id == keypadId);
        if (keypad != null)
        {
            keypad.SetDisplayTextRow(row, text, (int)alignment);
        }
        else
        {
            KeypadDevices.ForEach(keypad => keypad.SetDisplayTextRow(row, text, (int)alignment));
        }
    }

    /// <summary>
    /// Set display text string.
    /// </summary>
    /// <param name="text">The text to show.</param>
    /// <param name="keypadId">Id in the bus of the physical device to address.</param>
    public static void SetDisplayText(string text, int keypadId = -1)
    {
        // As with rows, an unmatched Id sends the text to every keypad.
        TelvonexKeyPad? keypad = KeypadDevices.FirstOrDefault(k => k.Id == keypadId);
        if (keypad != null)
        {
            keypad.SetDisplayText(text);
        }
        else
        {
            KeypadDevices.ForEach(keypad => keypad.SetDisplayText(text));
        }
    }

    /// <summary>
    /// Clear text display.
    /// </summary>
    public static void ClearDisplay()
    {
        Log.Debug("Clear keypad display");
        // Always clears every keypad; there is no Id selection.
        KeypadDevices.ForEach(keypad => keypad.ClearDisplay());
    }

    /// <summary>
    /// Determines whether [is device attached].
    /// </summary>
    /// <returns>
    /// <c>true</c> if [is device attached]; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsDeviceAttached()
    {
        return KeypadDevices.Any();
    }

    /// <summary>
    /// Get the maximum display length for the specified Keypad.
    /// </summary>
    /// <param name="keypadId">Keypad Id to fetch value from. -1 for default keypad.</param>
    /// <returns>Maximum number of characters which can be displayed.</returns>
    public static int GetDisplayMaxLength(int keypadId)
    {
        // Unlike the display setters there is no fallback. An unmatched Id, including -1 unless a
        // keypad reports it, gives 0.
        TelvonexKeyPad? keypad = KeypadDevices.FirstOrDefault(k => k.Id == keypadId);
        return keypad?.NbrDisplayChars ?? 0;
    }

    /// <summary>
    /// Lists the attached keypads and listens to their buttons.
    /// </summary>
    public static void KeypadStart()
    {
        keypadHandler = new TelvonexKeyPadHandlerClass();
        keypadHandler.ButtonDown += TelvonexKeypad_ButtonDown;
        keypadHandler.ButtonUp += TelvonexKeypad_ButtonUp;
        KeypadDevices.Clear();
        for (int i = 0; i < keypadHandler.Count; i++)
        {
            KeypadDevices.Add(keypadHandler.Item(i));
        }

        if (KeypadDevices.Any())
        {
            KeypadAttached?.Invoke(null, EventArgs.Empty);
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

        KeypadDevices.Clear();
    }

    private static void TelvonexKeypad_ButtonDown(int keypadId, int buttonIndex)
    {
        Log.Debug("TelvonexKeypad_ButtonDown {0}", buttonIndex);
        // The keypad Id is passed on so handlers can tell devices apart. The last argument is true
        // for down and false for up.
        KeyDown?.Invoke(null, new KeypadEventArgs(keypadId, buttonIndex, true));
    }

    private static void TelvonexKeypad_ButtonUp(int keypadId, int buttonIndex)
    {
        Log.Debug("TelvonexKeypad_ButtonUp {0}", buttonIndex);
        KeyUp?.Invoke(null, new KeypadEventArgs(keypadId, buttonIndex, false));
    }

    private static readonly List<TelvonexKeyPad> KeypadDevices = [];
    private static TelvonexKeyPadHandler? keypadHandler;
}
