/*
 * Code-behind for a modal dialog that asks for a password twice. It closes with a positive result
 * only when both validated boxes are valid and hold the same text. A mismatch shows an
 * informational message box with telemetry instead, and the dialog stays open. Callers read the
 * result from the first box.
 */
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using Client.Common.Telemetering;
using Client.Properties;

namespace Client.Common.UI.Dialogs
{
    public partial class SetPasswordDialog
    {
        private readonly IViewService viewService;

        public SetPasswordDialog()
        {
            this.InitializeComponent();

            this.viewService = ServiceLocator.Get<IViewService>();
        }

        /// <summary>
        /// Returned whatever the dialog result was, so callers should check DialogResult before
        /// using it.
        /// </summary>
        public string Password => this.ValidatedPasswordBox.Password;

        private void ExecuteOK(object sender, ExecutedRoutedEventArgs e)
        {
            // If either box fails its own validation, the command does nothing and the dialog
            // stays open without a message.
            if (ValidatedPasswordBox.IsValid &&
                ValidatedConfirmBox.IsValid)
            {
                if (ValidatedConfirmBox.Password == ValidatedPasswordBox.Password)
                {
                    Log.Info("ControlEvent - Button OK clicked");
                    // Setting DialogResult on a window shown as a dialog closes it and reports
                    // true to the caller.
                    this.DialogResult = true;
                }
                else
                {
                    this.viewService.ShowMessageBoxWithTelemetry(this, Properties.Resources.CameraManagement_SetPassword_Mismatch, this.Title, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.PasswordDoesNotMatch);
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.SetupResizing(this);
            // Focus starts in the first password box so typing can begin at once.
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this), this.ValidatedPasswordBox);
        }
    }
}
