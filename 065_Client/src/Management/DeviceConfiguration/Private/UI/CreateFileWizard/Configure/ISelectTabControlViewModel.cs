/*
 * Create file wizard page whose selected tab is a settable TabIndex.
 */
namespace Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard.Configure;

using Client.Common.UI.Wizard;

interface ISelectTabControlViewModel : IWizardPage<WizardState>
{
    public int TabIndex { get; set; }
}
