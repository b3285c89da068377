namespace Client.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner
{
    using System.Collections.Generic;

    /// <summary>
    /// What callers use of <see cref="SiteDesignerConfigurationViewModel"/>.
    /// </summary>
    internal interface ISiteDesignerConfigurationViewModel : Client.Common.UI.Wizard.IWizardPage<Client.Discovery.Private.AddDevices.Wizard.WizardState>
    {
        IEnumerable<IDiscoveredDeviceViewModel> Cameras { get; set; }

        string ProjectName { get; set; }

        bool IsVmdMultiConfigurationTextShown { get; set; }
    }
}
