/*
 * Code-behind for the help QR dialog window; it only loads its XAML content.
 */
using System.Windows;
using System.Windows.Controls;
using Client.Common.RenderWindow;

namespace Client.Application.Help.Private
{
	/// <summary>
    /// Interaction logic for HelpQrDialog.xaml
    /// </summary>
    public partial class HelpQrDialog : ChromeWindow
    {
		public HelpQrDialog()
		{
			this.InitializeComponent();
		}
	}
}
