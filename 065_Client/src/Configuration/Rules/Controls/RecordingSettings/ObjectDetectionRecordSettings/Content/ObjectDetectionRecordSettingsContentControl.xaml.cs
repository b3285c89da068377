/*
 * Code-behind for a Grid-based WPF control whose constructor only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace Client.Configuration.Rules.Controls.RecordingSettings.ObjectDetectionRecordSettings.Content;

public partial class ObjectDetectionRecordSettingsContentControl : Grid
{
    public ObjectDetectionRecordSettingsContentControl()
    {
        InitializeComponent();
    }
}
