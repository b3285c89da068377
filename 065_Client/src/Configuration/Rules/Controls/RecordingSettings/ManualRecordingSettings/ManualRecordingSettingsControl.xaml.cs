/*
 * Code-behind for a UserControl. Its constructor only calls InitializeComponent, which builds the
 * visual tree declared in the paired XAML file.
 */
using System.Windows;
using System.Windows.Controls;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Rules.RuleHandling.Data.EventCategories;

namespace Client.Configuration.Rules.Controls.RecordingSettings.ManualRecordingSettings;

/// <summary>
/// Interaction logic for ManualRecordingSettingsControl.xaml
/// </summary>
public partial class ManualRecordingSettingsControl : UserControl
{
	public ManualRecordingSettingsControl()
	{
		InitializeComponent();
	}
}
