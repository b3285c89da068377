/*
 * Window for the invalid certificate dialog, built on ChromeWindow; its constructor only loads the
 * XAML-defined content.
 */
using System.Windows;

namespace Client.Common.UI.Controls.Web.Private
{
    /// <summary>
    /// Interaction logic for InvalidCertificateDialog.xaml
    /// </summary>
    public partial class InvalidCertificateDialog : Client.Common.RenderWindow.ChromeWindow
	{
		public InvalidCertificateDialog()
		{
			InitializeComponent();
		}
	}
}
