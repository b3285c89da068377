using Client.Common.UI.Wizard;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.Apply
{
    /// <summary>
    /// Wizard page applying the chosen configuration to the installed cameras.
    /// </summary>
    internal interface IApplyInstallConfigurationViewModel : IWizardPage<WizardState>
    {
    }
}
