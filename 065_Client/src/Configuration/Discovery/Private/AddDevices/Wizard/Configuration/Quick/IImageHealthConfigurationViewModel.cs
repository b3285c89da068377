using Client.Common.UI.Wizard;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.Quick
{
    /// <summary>
    /// Wizard page configuring image health on the installed cameras.
    /// </summary>
    internal interface IImageHealthConfigurationViewModel : IWizardPage<WizardState>
    {
    }
}
