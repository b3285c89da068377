/*
 * Code-behind for the set-password page. It attaches dialog settings with default column widths
 * for address, port, MAC address and model. It also copies the two password boxes' text into the
 * view model and moves focus to the password box when password setting is checked.
 */
using Client.Configuration.Application.Settings.DialogConfiguration;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Client.Configuration.Devices.AddEditDevices.Wizard.SetPassword
{
    public partial class SetPasswordControl : UserControl, IComponentConnector
    {
        private static readonly DependencyProperty SettingsProperty =
            DependencyProperty.Register("Settings", typeof(IDialogSettings), typeof(SetPasswordControl));

        public SetPasswordControl()
        {
            InitializeComponent();

            // CreateDialogSettings is passed as the factory for this control type's settings.
            Settings = DialogSettingsFactory.Acquire<SetPasswordControl>(CreateDialogSettings);
        }

        private IDialogSettings Settings
        {
            get
            {
                return (IDialogSettings)GetValue(SettingsProperty);
            }

            set
            {
                SetValue(SettingsProperty, value);
            }
        }

        private static DialogSettings CreateDialogSettings()
        {
            DialogSettings settings = new DialogSettings();
            settings.Register("Address", DefaultColumnWidths.DeviceAddressWithIcon, true);
            settings.Register("Port", DefaultColumnWidths.DevicePort, true);
            settings.Register("MacAddress", DefaultColumnWidths.DeviceMacAddress, true);
            settings.Register("Model", DefaultColumnWidths.DeviceModel, true);

            return settings;
        }

        /// <summary>
        /// Hands the typed password and its confirmation to the view model; they are kept nowhere else.
        /// </summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is not SetPasswordControlViewModel viewModel)
            {
                return;
            }

            // PasswordBox.Password is not a dependency property and cannot be bound, so both boxes
            // share this handler; any sender other than passwordBox is treated as the confirmation
            // box.
            if (sender == this.passwordBox)
            {
                viewModel.NewPassword = this.passwordBox.Password;
            }
            else
            {
                viewModel.ConfirmedNewPassword = this.confirmPasswordBox.Password;
            }
        }

        private void SetPasswordChecked(object sender, RoutedEventArgs e)
        {
            // Focus moves only if neither box already has it, so typing in the confirmation box is
            // not interrupted.
            if (!this.passwordBox.IsFocused && !this.confirmPasswordBox.IsFocused)
            {
                this.passwordBox.Focus();
            }
        }
    }
}
