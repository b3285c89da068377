namespace Client.Management.Certificates.GlobalSettings.CA.GenerateCAWizard.OtherSettings
{
    using System.Threading.Tasks;
    using Telvonex.Core.Threading;
    using Telvonex.UI.Mvvm;
    using Client.Common.UI.Wizard;
    using Client.Properties;

    /// <summary>
    /// What callers use of <see cref="OtherSettingsControlViewModel"/>.
    /// </summary>
    public interface IOtherSettingsControlViewModel : IWizardPage<GenerateCaWizardState>
    {
        string PageTitle { get; set; }

        string Nist384Text { get; set; }

        string Nist256Text { get; set; }

        GenerateCaEncryptionMethod GenerateCaEncryptionMethod { get; set; }

        bool Nist256Support { get; set; }

        bool Nist384Support { get; set; }
    }
}
