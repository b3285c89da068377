/*
 * Create file wizard page with stream profile and VMD window choices; supporting flags are
 * read-only, checked flags settable.
 */
namespace Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard.Configure.Additional;

using Client.Common.UI.Wizard;

interface IAdditionalSettingsControlViewModel : IWizardPage<WizardState>
{
    bool IsStreamProfilesChecked { get; set; }
    bool IsSourceSupportingStreamProfiles { get; }
    bool IsSourceSupportingVmd { get; }
    bool IsVmdWindowsChecked { get; set; }
}
