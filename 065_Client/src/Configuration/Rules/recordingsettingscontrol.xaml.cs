/*
 * WPF user control whose content is defined in XAML markup.
 */
using System.Windows.Controls;

namespace Client.Configuration.Rules
{
	public partial class RecordingSettingsControl : UserControl
	{
		public RecordingSettingsControl()
		{
			// Builds the XAML-defined elements; they are unavailable before this call.
			InitializeComponent();
		}
	}
}
