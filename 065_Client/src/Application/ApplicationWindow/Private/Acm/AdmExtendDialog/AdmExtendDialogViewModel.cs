/*
 * Backs the AdmExtend dialog with two commands, one downloading the installer and one opening the
 * product page. Each handler logs the click and hands a fixed web address to the operating system
 * shell.
 */
using System.Diagnostics;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;

namespace Client.Application.ApplicationWindow.Private.Acm.AdmExtendDialog
{
    public class AdmExtendDialogViewModel : DialogViewModelBase, IAdmExtendDialogViewModel
    {
        private const string AdmExtendInstallerPath = "https://downloads.vendor.example/stable/DeviceManagerExtendSetup.exe";
        private const string AdmExtendProductPage = "https://www.vendor.example/products/device-manager-extend";

        public AdmExtendDialogViewModel()
        {
            this.AdmExtendInstallerCommand = new RelayCommand(DownloadAdmExtendInstaller);
            this.AdmProductPageCommand = new RelayCommand(OpenAdmExtendProductPage);
        }

        public ICommand AdmExtendInstallerCommand { get; set; }

        public ICommand AdmProductPageCommand { get; set; }

        private static void DownloadAdmExtendInstaller(object parameter)
        {
            Log.Info("ControlEvent - Download ADM Extend installer");
            // UseShellExecute set to true makes the shell open the address with its default
            // handler rather than try to start it as a program; the command parameter is ignored.
            Process.Start(new ProcessStartInfo(AdmExtendInstallerPath) { UseShellExecute = true });
        }

        private static void OpenAdmExtendProductPage(object parameter)
        {
            Log.Info("ControlEvent - Open ADM Extend product page");
            Process.Start(new ProcessStartInfo(AdmExtendProductPage) { UseShellExecute = true });
        }
    }
}
