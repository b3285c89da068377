/*
 * Code-behind for a Grid-derived control. The constructor only calls InitializeComponent, which
 * loads the element tree defined in the matching XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Schedules.Models;

namespace Client.Configuration.Rules.Controls.RecordingSettings.MotionRecordingSettings.Content;

/// <summary>
/// Interaction logic for MotionRecordingSettingsContentControl.xaml
/// </summary>
public partial class MotionRecordingSettingsContentControl : Grid
{
	public MotionRecordingSettingsContentControl()
	{
		InitializeComponent();
	}
}
