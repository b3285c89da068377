namespace Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard;

using System.Collections.Generic;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.MotionDetection;

internal class WizardVmdWindows
{
    /// <summary>
    /// VMD1 windows and ACAP VMD configurations are kept as separate available/selected pairs. The
    /// summary joins the selected names with the VMD1 names first. All four lists start empty, so
    /// that join works before anything is selected.
    /// </summary>
    public WizardVmdWindows()
    {
        AvailableVmd1 = new List<Vmd1WindowDto>();
        SelectedVmd1 = new List<Vmd1WindowDto>();

        AvailableAcapVmd = new List<AcapVmdDto>();
        SelectedAcapVmd = new List<AcapVmdDto>();
    }

    /// <summary>
    /// Gets or sets a value whether the selected source VMD windows check box is checked.
    /// </summary>
    public bool IsChecked { get; set; }

    /// <summary>
    /// Gets or sets a value whether the selected source supports setting vmd windows.
    /// </summary>
    public bool IsSourceSupportingVmd { get; set; }

    /// <summary>
    /// Available VMD1 windows, obtained from the source configuration.
    /// </summary>
    public IReadOnlyList<Vmd1WindowDto> AvailableVmd1 { get; set; }

    /// <summary>
    /// Selected VMD1 windows, that user chooses from the available windows.
    /// Set when user confirms the selection in the wizard.
    /// </summary>
    public IReadOnlyList<Vmd1WindowDto> SelectedVmd1 { get; set; }

    /// <summary>
    /// Available ACAP VMD configurations, obtained from the source configuration.
    /// </summary>
    public IReadOnlyList<AcapVmdDto> AvailableAcapVmd { get; set; }

    /// <summary>
    /// Selected ACAP VMD configurations, that user chooses from the available configurations.
    /// Set when user confirms the selection in the wizard.
    /// </summary>
    public IReadOnlyList<AcapVmdDto> SelectedAcapVmd { get; set; }
}
