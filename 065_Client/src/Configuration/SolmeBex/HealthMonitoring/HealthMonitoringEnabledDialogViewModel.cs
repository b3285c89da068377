/*
 * A dialog view model whose one command tries to open the given address with the system's default
 * handler. It logs any non-fatal failure to do so, and in every case then closes the dialog with a
 * true result.
 */
namespace Client.Configuration.SolmeBex.HealthMonitoring
{
    using System;
    using System.Windows.Input;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;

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
                System.Diagnostics.Process.Start(address.ToString());
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Info("Could not open web page. {0}", ex);
            }

            // This runs after the try/catch, so the dialog closes with true even when the page
            // could not be opened.
            DialogResultCommand.Execute(true);
        }
    }
}
