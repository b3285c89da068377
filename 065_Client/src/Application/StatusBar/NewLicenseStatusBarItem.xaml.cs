/*
 * Code-behind for a status bar item whose content is defined in XAML; the constructor only loads
 * it.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Client.Application.StatusBar {
	public partial class NewLicenseStatusBarItem : StatusBarItem {
		public NewLicenseStatusBarItem() {
			this.InitializeComponent();
		}
	}
}
