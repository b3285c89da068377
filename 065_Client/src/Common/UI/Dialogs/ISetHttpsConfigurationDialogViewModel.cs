/*
 * Defines a dialog view model for HTTPS configuration. It carries HttpsOptions, an
 * apply-to-all-devices toggle, an optional owner, two certificate-viewing commands and a read-only
 * network recorder flag.
 */
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Common.Cache.Permission;
using WindowsClientApi.DeviceHandling.Certificates;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Common.UI.Dialogs
{
    public interface ISetHttpsConfigurationDialogViewModel : IDialogViewModelBase
    {
        bool AllowOnAllDevices { get; set; }
        HttpsOptions HttpsOptions { get; set; }
        IViewModelBase? Owner { get; set; }
        ICommand ViewCertificateCommand { get; set; }
        ICommand ViewCertificatesCommand { get; set; }
        bool HasNetworkRecorder { get; }
    }
}
