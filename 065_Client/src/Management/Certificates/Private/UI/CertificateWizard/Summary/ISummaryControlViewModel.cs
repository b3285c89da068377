namespace Client.Management.Certificates.Private.UI.CertificateWizard.Summary
{
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Threading;
    using Telvonex.UI.Mvvm;
    using Client.Common.UI.Wizard;
    using Client.Management.Certificates.Private.UI.Dot1X;
    using Client.Management.Certificates.Install;
    using Client.Management.DeviceManagement.List.DeviceList;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using WindowsClientApi.DeviceHandling.Certificates;

    /// <summary>
    /// What callers use of <see cref="SummaryControlViewModel"/>.
    /// </summary>
    public interface ISummaryControlViewModel : IWizardPage<WizardState>
    {
        ObservableCollection<PreInstallCertificateDeviceViewModel> DeviceSummary { get; set; }

        ICommand Dot1XDetailsCommand { get; }

        Visibility Dot1XDetailsVisibility { get; set; }

        string SummaryText { get; set; }

        string OneDeviceText { get; set; }

        Visibility OneDeviceVisibility { get; set; }
    }
}
