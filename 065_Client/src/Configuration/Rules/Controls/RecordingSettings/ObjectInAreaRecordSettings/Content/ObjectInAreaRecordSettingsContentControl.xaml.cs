/*
 * Grid code-behind whose content is declared entirely in its XAML.
 */
using System.Windows.Controls;

namespace Client.Configuration.Rules.Controls.RecordingSettings.ObjectInAreaRecordSettings.Content;

/// <summary>
/// Interaction logic for ObjectInAreaRecordSettingsContentControl.xaml
/// </summary>
public partial class ObjectInAreaRecordSettingsContentControl : Grid
{
  public ObjectInAreaRecordSettingsContentControl()
  {
    // Loads the paired XAML; without this call the grid stays empty.
    InitializeComponent();
  }
}
