namespace Client.Management.Certificates.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Client.Application.Settings;
    using Client.Common;
    using Client.Management.Certificates.Commands;
    using Client.Management.Certificates.Private.UI.CertificateWizard;
    using Client.Management.Common.InvalidDevices;
    using Client.Management.DeviceManagement.List.DeviceList;
    using Client.Management.DeviceManagement.List.DeviceList.Commands;
    using Client.Properties;
    using CA.Core.FeatureToggling;
    using WindowsClientApi.Common;
    using WindowsClientApi.DeviceHandling.Certificates;

    /// <summary>
    /// What callers use of <see cref="CertificateWizardCommand"/>.
    /// </summary>
    internal interface ICertificateWizardCommand : System.Windows.Input.ICommand
    {
        Task ExecuteAsync();
    }
}
