namespace Client.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner
{
    /// <summary>
    /// What callers use of <see cref="SiteDesignerImportViewModel"/>.
    /// </summary>
    internal interface ISiteDesignerImportViewModel : Client.Common.UI.Wizard.IWizardPage<Client.Discovery.Private.AddDevices.Wizard.WizardState>
    {

    }
}
