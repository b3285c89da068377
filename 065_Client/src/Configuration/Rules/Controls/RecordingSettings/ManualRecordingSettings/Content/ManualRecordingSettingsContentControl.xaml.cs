/*
 * Code-behind for a Grid-derived control whose constructor only runs InitializeComponent to load
 * its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Rules.Controls.RecordingSettings.ManualRecordingSettings.Content;

/// <summary>
/// Interaction logic for ManualRecordingSettingsContentControl.xaml
/// </summary>
public partial class ManualRecordingSettingsContentControl : Grid
{
	public ManualRecordingSettingsContentControl()
	{
		InitializeComponent();
	}
}
