/*
 * Code-behind for a status bar item whose content lives in its XAML; the constructor only loads
 * that markup.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Client.Application.StatusBar {
	public partial class CertificateValidationStatusBarItem : StatusBarItem {
		public CertificateValidationStatusBarItem() {
			InitializeComponent();
		}
	}
}
