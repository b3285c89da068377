/*
 * UserControl code-behind with no logic of its own; its visual tree comes from the paired XAML.
 */
using System.Windows.Controls;

namespace Client.Configuration.Rules.Controls.RecordingSettings.ObjectInAreaRecordSettings;

/// <summary>
/// Interaction logic for ObjectInAreaRecordingSettingsControl.xaml
/// </summary>
public partial class ObjectInAreaRecordingSettingsControl : UserControl
{
  public ObjectInAreaRecordingSettingsControl()
  {
    // Builds the content declared in the XAML.
    InitializeComponent();
  }
}
