namespace Client.Management.Certificates.GlobalSettings.CA.GenerateCAWizard.Subject
{
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    using Telvonex.Core.Threading;
    using Client.Common.UI.ValidationRules;
    using Client.Common.UI.Wizard;
    using Client.Management.Certificates.GlobalSettings.CA.GenerateCAWizard;
    using Client.Properties;

    /// <summary>
    /// What callers use of <see cref="SubjectControlViewModel"/>.
    /// </summary>
    internal interface ISubjectControlViewModel : IWizardPage<GenerateCaWizardState>
    {
        string PageTitle { get; set; }

        string CommonName { get; set; }

        string Organization { get; set; }

        string Unit { get; set; }

        string Country { get; set; }

        string City { get; set; }

        string State { get; set; }

        string Ocsp { get; set; }

        string Crl { get; set; }
    }
}
