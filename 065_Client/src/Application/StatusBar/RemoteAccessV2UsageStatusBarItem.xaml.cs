/*
 * Code-behind for a status bar item defined in XAML; the constructor does nothing beyond loading
 * that markup.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Client.Application.StatusBar {
	public partial class RemoteAccessV2UsageStatusBarItem : StatusBarItem {
		public RemoteAccessV2UsageStatusBarItem() {
			InitializeComponent();
		}
	}
}
