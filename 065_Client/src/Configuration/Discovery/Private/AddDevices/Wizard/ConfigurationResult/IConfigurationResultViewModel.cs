using Client.Common.UI.Wizard;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.ConfigurationResult
{
    /// <summary>
    /// Wizard page showing the outcome of applying the configuration.
    /// </summary>
    internal interface IConfigurationResultViewModel : IWizardPage<WizardState>
    {
    }
}
