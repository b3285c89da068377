namespace Client.Management.Certificates.Private.UI.CertificateWizard.ChooseCertificateOperation
{
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Threading;
    using Client.Common.UI.Wizard;
    using Client.Properties;
    using WindowsClientApi.DeviceHandling.Certificates;

    /// <summary>
    /// What callers use of <see cref="ChooseCertificateOperationControlViewModel"/>.
    /// </summary>
    internal interface IChooseCertificateOperationControlViewModel : IWizardPage<WizardState>
    {
        Visibility NoDot1XCaWarningVisibility { get; set; }

        string NoDot1XCaInAdmText { get; set; }

        bool Dot1XCaInAdmEnabled { get; set; }

        CertificateOperationType CertificateOperationType { get; set; }
    }
}
