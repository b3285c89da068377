/*
 * Configuration wizard page for stream profiles and VMD windows; each has a read-only supporting
 * flag and a settable checked flag.
 */
namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Configure.Additional;

using Client.Common.UI.Wizard;

interface IAdditionalSettingsControlViewModel : IWizardPage<WizardState>
{
    bool IsSourceSupportingStreamProfiles { get; }
    bool IsStreamProfilesChecked { get; set; }
    bool IsSourceSupportingVmd { get; }
    bool IsVmdWindowsChecked { get; set; }

    bool HasChanges { get; }

    /// <summary>
    /// Takes the same arguments as the action rules page's Update.
    /// </summary>
    void Update(Configuration configuration, bool isChecked, bool isMergedSource, bool isSourceAndTargetSame);
}
