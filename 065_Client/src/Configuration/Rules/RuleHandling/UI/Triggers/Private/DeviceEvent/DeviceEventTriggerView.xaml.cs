/*
 * Code-behind for the device event trigger view; its constructor only loads the XAML-defined
 * layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.DeviceEvent
{
	public partial class DeviceEventTriggerView : UserControl
	{
		public DeviceEventTriggerView()
		{
			InitializeComponent();
		}
	}
}
