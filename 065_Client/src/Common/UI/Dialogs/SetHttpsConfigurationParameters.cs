namespace Client.Common.UI.Dialogs
{
    using System;
    using System.Threading.Tasks;
    using Telvonex.Net;
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// What the HTTPS configuration dialog is opened with: the selected device's API mode, whether the choice may be
    /// applied to all devices, the owner, and how to show the certificate(s).
    /// </summary>
    public class SetHttpsConfigurationParameters
    {
        public SetHttpsConfigurationParameters(ApiMode selectedDeviceApiMode, bool allowOnAllDevices, IViewModelBase owner, Func<Task> viewCertificate, Func<Task> viewCertificates)
        {
            SelectedDeviceApiMode = selectedDeviceApiMode;
            AllowOnAllDevices = allowOnAllDevices;
            Owner = owner;
            ViewCertificate = viewCertificate;
            ViewCertificates = viewCertificates;
        }

        public ApiMode SelectedDeviceApiMode { get; }

        public bool AllowOnAllDevices { get; }

        public IViewModelBase Owner { get; }

        public Func<Task> ViewCertificate { get; }

        public Func<Task> ViewCertificates { get; }
    }
}
