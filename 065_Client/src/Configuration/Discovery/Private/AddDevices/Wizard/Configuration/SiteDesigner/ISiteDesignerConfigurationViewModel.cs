using Client.Common.UI.Wizard;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner
{
    /// <summary>
    /// Wizard page showing the configuration taken from an imported Site Designer project.
    /// </summary>
    internal interface ISiteDesignerConfigurationViewModel : IWizardPage<WizardState>
    {
    }
}
