using Client.Common.UI.Wizard;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner
{
    /// <summary>
    /// Wizard page importing a Site Designer project.
    /// </summary>
    internal interface ISiteDesignerImportViewModel : IWizardPage<WizardState>
    {
    }
}
