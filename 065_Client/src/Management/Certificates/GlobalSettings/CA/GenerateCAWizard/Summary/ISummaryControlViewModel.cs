namespace Client.Management.Certificates.GlobalSettings.CA.GenerateCAWizard.Summary
{
    using System.Threading.Tasks;
    using Telvonex.Core.Threading;
    using Client.Common.UI.Wizard;
    using Client.Properties;

    /// <summary>
    /// What callers use of <see cref="SummaryControlViewModel"/>.
    /// </summary>
    internal interface ISummaryControlViewModel : IWizardPage<GenerateCaWizardState>
    {
        string PageTitle { get; set; }

        string CommonName { get; set; }

        string Organization { get; set; }

        string Unit { get; set; }

        string Country { get; set; }

        string City { get; set; }

        string State { get; set; }

        string OnlineCertificationStatusProtocol { get; set; }

        string CertificateRevocationList { get; set; }

        string EncryptionMethod { get; set; }
    }
}
