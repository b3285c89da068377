/*
 * Code-behind for a status bar item defined in XAML; construction just loads the markup.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Client.Application.StatusBar {
	public partial class ConnectionStatusBarItem : StatusBarItem {
		public ConnectionStatusBarItem() {
			InitializeComponent();
		}
	}
}
