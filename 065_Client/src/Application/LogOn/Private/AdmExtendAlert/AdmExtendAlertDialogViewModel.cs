/*
 * Backs the extension alert dialog with two relay commands and a "do not show again" flag. Each
 * command logs a control event, then hands a fixed web address to the operating system shell. The
 * flag is acted on only when the dialog unloads, when it asks the alert service to write the
 * marker that hides the alert.
 */
using Telvonex.UI.Mvvm;
using System.Diagnostics;
using System.Windows.Input;
using Telvonex.Core.Logging;

namespace Client.Application.LogOn.Private.AdmExtendAlert
{
    internal class AdmExtendAlertDialogViewModel : DialogViewModelBase, IAdmExtendAlertDialogViewModel
    {
        private const string AdmExtendInstallerPath = "https://downloads.vendor.example/semantic/stable/DeviceManagerExtendSetup.exe";
        private const string AdmExtendProductPage = "https://www.vendor.example/products/device-manager-extend";

        private readonly IAdmExtendAlertService admExtendAlertService;

        public AdmExtendAlertDialogViewModel(IAdmExtendAlertService admExtendAlertService)
        {
            this.admExtendAlertService = admExtendAlertService;
            // Both handlers are static and ignore the command parameter, so the commands behave
            // the same whatever the view binds as a parameter.
            AdmExtendInstallerCommand = new RelayCommand(DownloadAdmExtendInstaller);
            AdmProductPageCommand = new RelayCommand(OpenAdmExtendProductPage);
        }

        public ICommand AdmExtendInstallerCommand { get; set; }

        public ICommand AdmProductPageCommand 
        { 
            get => Property(() => AdmProductPageCommand);
            private set => Property(() => AdmProductPageCommand, value);
        }

        /// <summary>
        /// Bound to the opt-out checkbox; its value is read only in OnUnloaded, so toggling it
        /// while the dialog is open changes nothing yet.
        /// </summary>
        public bool DoNotShowAgain { get => Get<bool>(); set => Set(value); }

        public override void OnUnloaded()
        {
            // Only a ticked box writes anything; an unticked box leaves any marker written earlier
            // in place, so the alert is not re-enabled from here.
            if (DoNotShowAgain)
            {
                admExtendAlertService.CreateAdmExtendInfoKey();
            }

            base.OnUnloaded();
        }

        private static void DownloadAdmExtendInstaller(object parameter)
        {
            Log.Info("ControlEvent - Download ADM Extend installer");
            // UseShellExecute = true lets the shell open the web address in the default handler;
            // without it Process.Start would try to run the address as an executable file.
            Process.Start(new ProcessStartInfo(AdmExtendInstallerPath) { UseShellExecute = true });
        }

        private static void OpenAdmExtendProductPage(object parameter)
        {
            Log.Info("ControlEvent - Open ADM Extend product page");
            Process.Start(new ProcessStartInfo(AdmExtendProductPage) { UseShellExecute = true });
        }
    }
}
