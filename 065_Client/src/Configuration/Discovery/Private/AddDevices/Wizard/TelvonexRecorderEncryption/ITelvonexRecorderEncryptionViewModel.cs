using Client.Common.UI.Wizard;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.TelvonexRecorderEncryption
{
    /// <summary>
    /// Wizard page encrypting the storage of the Telvonex recorders being added.
    /// </summary>
    internal interface ITelvonexRecorderEncryptionViewModel : IWizardPage<WizardState>
    {
    }
}
