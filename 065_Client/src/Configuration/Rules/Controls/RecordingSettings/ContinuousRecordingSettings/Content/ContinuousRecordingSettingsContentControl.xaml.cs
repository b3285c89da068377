/*
 * Code-behind for a Grid-derived control. Its constructor only calls InitializeComponent, which
 * builds the layout declared in the matching XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Schedules.Models;

namespace Client.Configuration.Rules.Controls.RecordingSettings.ContinuousRecordingSettings.Content;

/// <summary>
/// Interaction logic for ContinuousRecordingSettingsContentControl.xaml
/// </summary>
public partial class ContinuousRecordingSettingsContentControl : Grid
{
	public ContinuousRecordingSettingsContentControl()
	{
		InitializeComponent();
	}
}
