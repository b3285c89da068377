/*
 * Code-behind for the hotkey tab, which also exposes the column settings shared by every instance
 * of the view.
 */
using System;
using System.Windows.Controls;

namespace Client.Application.Hotkey.HotkeyTab;

using Client.Configuration.Application.Settings.DialogConfiguration;

public partial class HotkeyTabView : UserControl
{
    /// <summary>
    /// Registers the five grid columns with their default widths. Only Action and Keyboard pass
    /// true as the third argument.
    /// </summary>
    private static DialogSettings CreateColumnSettings()
    {
        var settings = new DialogSettings();
        settings.Register("Action", DefaultColumnWidths.ActionName, true);
        settings.Register("Keyboard", DefaultColumnWidths.KeyboardBinding, true);
        settings.Register("Joystick", DefaultColumnWidths.JoystickBinding);
        settings.Register("Keypad", DefaultColumnWidths.KeypadBinding);
        settings.Register("Jog", DefaultColumnWidths.JogShuttleBinding);
        return settings;
    }

    #region AttachedDependencies


    /// <summary>
    /// Initialized once per type. The factory receives CreateColumnSettings as a callback rather
    /// than its result, so the factory decides when the defaults are built.
    /// </summary>
    public static IDialogSettings Settings { get; } =
        DialogSettingsFactory.Acquire<HotkeyTabView>(
            CreateColumnSettings);

    #endregion

    public HotkeyTabView()
    {
        InitializeComponent();
    }
}
