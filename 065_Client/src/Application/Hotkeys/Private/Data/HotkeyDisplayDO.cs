/*
 * Holds one row of hotkey display data as six string dependency properties: the action, the
 * workspace, and the hotkey assigned on each of four devices (keyboard, joystick, keypad and jog
 * shuttle). Because it is a DependencyObject, each value supports WPF binding and change
 * notification without INotifyPropertyChanged.
 */
using System.Windows;

namespace Client.Application.Hotkeys.Private.Data
{
    /// <summary>
    /// Like any DependencyObject, it must be read and written on the thread that created it.
    /// </summary>
    public class HotkeyDisplayDO : DependencyObject
    {
        /// <summary>
        /// Registered without metadata, so each of these properties defaults to null until set.
        /// </summary>
        public static readonly DependencyProperty ActionProperty = DependencyProperty.Register("Action", typeof (string), typeof (HotkeyDisplayDO));
        public static readonly DependencyProperty WorkspaceProperty = DependencyProperty.Register("Workspace", typeof(string), typeof(HotkeyDisplayDO));
        public static readonly DependencyProperty KeyboardHotkeyProperty = DependencyProperty.Register("KeyboardHotkey", typeof(string), typeof(HotkeyDisplayDO));
        public static readonly DependencyProperty JoystickHotkeyProperty = DependencyProperty.Register("JoystickHotkey", typeof(string), typeof(HotkeyDisplayDO));
        public static readonly DependencyProperty KeypadHotkeyProperty = DependencyProperty.Register("KeypadHotkey", typeof(string), typeof(HotkeyDisplayDO));
       public static readonly DependencyProperty JogShuttleHotkeyProperty = DependencyProperty.Register("JogShuttleHotkey", typeof(string), typeof(HotkeyDisplayDO));

        /// <summary>
        /// The CLR wrappers only forward to GetValue and SetValue. Bindings set the dependency
        /// property directly and bypass these setters, so logic added here would not run for bound
        /// updates.
        /// </summary>
        public string Action
        {
            get { return (string) GetValue(ActionProperty); }
            set { SetValue(ActionProperty, value); }
        }

        public string Workspace
        {
            get { return (string) GetValue(WorkspaceProperty); }
            set { SetValue(WorkspaceProperty, value); }
        }

        public string KeyboardHotkey
        {
            get { return (string) GetValue(KeyboardHotkeyProperty); }
            set { SetValue(KeyboardHotkeyProperty, value); }
        }

        public string JoystickHotkey
        {
            get { return (string) GetValue(JoystickHotkeyProperty); }
            set { SetValue(JoystickHotkeyProperty, value); }
        }

        public string KeypadHotkey
        {
            get { return (string) GetValue(KeypadHotkeyProperty); }
            set { SetValue(KeypadHotkeyProperty, value); }
        }

        public string JogShuttleHotkey
        {
            get { return (string) GetValue(JogShuttleHotkeyProperty); }
            set { SetValue(JogShuttleHotkeyProperty, value); }
        }
    }
}
