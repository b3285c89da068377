using Client.Common.UI.Wizard;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.TelvonexRecorderDiskFormatting
{
    /// <summary>
    /// Wizard page formatting the disks of the Telvonex recorders being added.
    /// </summary>
    internal interface ITelvonexRecorderDiskFormattingViewModel : IWizardPage<WizardState>
    {
    }
}
