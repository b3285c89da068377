using Client.Common.UI.Wizard;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.Quick
{
    /// <summary>
    /// Wizard page for the quick configuration of the installed cameras.
    /// </summary>
    internal interface IQuickConfigurationViewModel : IWizardPage<WizardState>
    {
    }
}
