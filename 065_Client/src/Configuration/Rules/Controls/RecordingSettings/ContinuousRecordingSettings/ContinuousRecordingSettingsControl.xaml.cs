/*
 * Code-behind for a UserControl. Its constructor only calls InitializeComponent to build the
 * layout declared in the paired XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Client.Configuration.Rules.RuleHandling.Data.Actions;

namespace Client.Configuration.Rules.Controls.RecordingSettings.ContinuousRecordingSettings;

/// <summary>
/// Interaction logic for ContinuousRecordingSettingsControl.xaml
/// </summary>
public partial class ContinuousRecordingSettingsControl : UserControl
{
	public ContinuousRecordingSettingsControl()
	{
		InitializeComponent();
	}
}
