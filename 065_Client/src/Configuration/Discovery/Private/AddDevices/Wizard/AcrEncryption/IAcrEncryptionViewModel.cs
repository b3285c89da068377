using Client.Common.UI.Wizard;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.AcrEncryption
{
    /// <summary>
    /// Wizard page encrypting the storage of the recorders being added.
    /// </summary>
    internal interface IAcrEncryptionViewModel : IWizardPage<WizardState>
    {
    }
}
