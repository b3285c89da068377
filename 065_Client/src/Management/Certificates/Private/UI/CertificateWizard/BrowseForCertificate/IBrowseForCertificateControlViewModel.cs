namespace Client.Management.Certificates.Private.UI.CertificateWizard.BrowseForCertificate
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Threading;
    using Telvonex.UI.Mvvm;
    using Client.Common.UI.Wizard;
    using Client.Management.Certificates.GlobalSettings;
    using Client.Management.Certificates.Install;
    using Client.Management.DeviceManagement.List.DeviceList;
    using Client.Properties;
    using WindowsClientApi.DeviceHandling.Certificates;
    using System.Text.RegularExpressions;

    /// <summary>
    /// What callers use of <see cref="BrowseForCertificateControlViewModel"/>.
    /// </summary>
    internal interface IBrowseForCertificateControlViewModel : IWizardPage<WizardState>
    {
        ICommand OpenFileBrowserCommand { get; }

        string CertificateTypeText { get; set; }

        string PageTitle { get; set; }

        string AdditionalInformation { get; set; }

        string CertificateFileMessage { get; set; }
    }
}
