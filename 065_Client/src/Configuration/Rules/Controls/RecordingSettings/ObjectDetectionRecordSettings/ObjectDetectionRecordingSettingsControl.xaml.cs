/*
 * A WPF user control whose constructor builds its XAML-defined layout by calling
 * InitializeComponent.
 */
#nullable enable

namespace Client.Configuration.Rules.Controls.RecordingSettings.ObjectDetectionRecordSettings;

public partial class ObjectDetectionRecordingSettingsControl : System.Windows.Controls.UserControl
{
    public ObjectDetectionRecordingSettingsControl()
    {
        InitializeComponent();
    }
}
