namespace Client.Configuration.Rules.Controls.RecordingSettings.MotionRecordingSettings;

/// <summary>
///     Interaction logic for MotionRecordingSettingsControl.xaml
/// </summary>
public partial class MotionRecordingSettingsControl
{
    public MotionRecordingSettingsControl()
    {
        // Named children such as ContentCollapseToggle stay null until this runs.
        InitializeComponent();
    }
}
