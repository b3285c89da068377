/*
 * Dialog view model with one command. The command hands the address given at construction to
 * Process.Start, logs any non-fatal failure, and then closes the dialog with a true result.
 */
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace Client.Configuration.ConnectedServices.HealthMonitoring
{
    internal class HealthMonitoringEnabledDialogViewModel : DialogViewModelBase
    {
        private readonly Uri address;

        public HealthMonitoringEnabledDialogViewModel(Uri address)
        {
            this.address = address;
            OpenTelvonexConnectCommand = new RelayCommand(OpenTelvonexConnect);
        }

        public ICommand OpenTelvonexConnectCommand { get; }

        private void OpenTelvonexConnect()
        {
            try
            {
                Process.Start(address.ToString());
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Info("Could not open web page. {0}", ex);
            }

            // This runs after the try block, so the dialog reports true even when the page could
            // not be opened.
            DialogResultCommand.Execute(true);
        }
    }
}
