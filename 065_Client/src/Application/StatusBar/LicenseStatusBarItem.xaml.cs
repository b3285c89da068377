/*
 * Code-behind for a status bar item; its constructor only loads the XAML-defined content.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Client.Application.StatusBar {
	public partial class LicenseStatusBarItem : StatusBarItem {
		public LicenseStatusBarItem() {
			InitializeComponent();
		}
	}
}
