/*
 * Lets the user choose which input device to configure hotkeys for, then opens the configuration
 * dialog for that device type. Whether the joystick, jog shuttle and keypad are attached is
 * checked once in the constructor. The CanExecute handlers read those stored results, so a device
 * plugged in or removed while the dialog is open does not change which commands are enabled.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using Client.Common.RenderWindow;

namespace Client.Application.Hotkeys.Private.UI
{
  public partial class HotkeyDeviceSelectionDialog : ChromeWindow
  {
    /// <summary>
    /// These true initializers are replaced by the constructor's attachment checks. Because the
    /// fields are readonly, the values stay fixed after construction.
    /// </summary>
    private readonly bool isJoystickConnected = true;
    private readonly bool isJogShuttleConnected = true;
    private readonly bool isKeypadConnected = true;

    public HotkeyDeviceSelectionDialog()
    {
      InitializeComponent();
      this.isJoystickConnected = TelvonexJoystick.IsDeviceAttached();
      this.isJogShuttleConnected = TelvonexJogShuttle.IsDeviceAttached();
      this.isKeypadConnected = TelvonexKeypad.IsDeviceAttached();
    }

    private void ExecuteKeyboardConfiguration(object sender, ExecutedRoutedEventArgs e)
    {
      // Each Execute handler differs only in the HotkeyDeviceType it passes along with this
      // dialog.
      HotkeysCommands.ShowHotkeyConfigurationDialog(this, HotkeyDeviceType.Keyboard);
    }

    private void ExecuteJoystickConfiguration(object sender, ExecutedRoutedEventArgs e)
    {
      HotkeysCommands.ShowHotkeyConfigurationDialog(this, HotkeyDeviceType.Joystick);
    }

    private void ExecuteKeypadConfiguration(object sender, ExecutedRoutedEventArgs e)
    {
      HotkeysCommands.ShowHotkeyConfigurationDialog(this, HotkeyDeviceType.Keypad);
    }

    private void ExecuteJogShuttleConfiguration(object sender, ExecutedRoutedEventArgs e)
    {
      HotkeysCommands.ShowHotkeyConfigurationDialog(this, HotkeyDeviceType.JogShuttle);
    }

    private void CanExecuteJoystickConfiguration(object sender, CanExecuteRoutedEventArgs e)
    {
      // Reports the attachment state captured at construction. If the joystick was absent then,
      // its configuration command stays disabled.
      e.CanExecute = this.isJoystickConnected;
    }

    private void CanExecuteKeypadConfiguration(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = this.isKeypadConnected;
    }

    private void CanExecuteJogShuttleConfiguration(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = this.isJogShuttleConnected;
    }

    /// <summary>
    /// Unconditionally enables the command, for any command bound to it that needs no device check.
    /// </summary>
    private void CanExecuteAlways(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }
  }
}
