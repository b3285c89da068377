using Client.Common.UI.Wizard;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Install
{
    /// <summary>
    /// Wizard page installing the chosen devices.
    /// </summary>
    internal interface IInstallViewModel : IWizardPage<WizardState>
    {
    }
}
