/*
 * Code-behind for a Grid-based control that only loads its XAML, plus a view model subclass filled
 * with sample content. It adds one fixed profile string, selects it and enables selection.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Client.Configuration.Rules.Controls.StreamProfile;

/// <summary>
/// Interaction logic for StreamProfileControl.xaml
/// </summary>
public partial class StreamProfileControl : Grid
{
    public StreamProfileControl()
    {
        InitializeComponent();
    }
}

[SuppressMessage("SonarQube", "S3459: Remove unused auto-implemented properties", Justification = "False positive, these properties are used.")]
internal sealed class StreamProfileDesignTimeOnlyViewModel : StreamProfileViewModel
{
    public StreamProfileDesignTimeOnlyViewModel()
    {
        Profiles.Add("High (3972x1920, 30 fps, H.264)");
        // Profiles holds only the entry added just above, so First returns it.
        SelectedProfile = Profiles.First();
        IsProfileSelectionEnabled = true;
    }
}
