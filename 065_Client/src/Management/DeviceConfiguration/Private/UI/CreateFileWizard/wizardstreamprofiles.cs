namespace Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard;

using System.Collections.Generic;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.StreamProfiles;

internal class WizardStreamProfiles
{
    /// <summary>
    /// Both lists start empty. The summary copies IsChecked and the names in Selected
    /// independently, and neither is derived from the other.
    /// </summary>
    public WizardStreamProfiles()
    {
        Available = new List<StreamProfileDto>();
        Selected = new List<StreamProfileDto>();
    }

    /// <summary>
    /// Gets or sets a value whether the selected source supports setting stream profiles.
    /// </summary>
    public bool IsSourceSupportingStreamProfiles { get; set; }

    /// <summary>
    /// Gets or sets a value whether the selected source stream profile check box is checked.
    /// </summary>
    public bool IsChecked { get; set; }

    /// <summary>
    /// Gets or sets a collection of existing stream profiles.
    /// </summary>
    public IList<StreamProfileDto> Available { get; set; }

    /// <summary>
    /// Gets or sets a collection of selected stream profiles.
    /// </summary>
    public IList<StreamProfileDto> Selected { get; set; }
}
