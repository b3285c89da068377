/*
 * Code-behind for the update information dialog window; it only loads its XAML layout.
 */
using System.Windows.Controls;
using Client.Common.RenderWindow;
using Client.Common.UI.Controls.Web;

namespace Client.Configuration.ConnectedServices.PribeVoUpdate
{
	public partial class SystemUpdateInfoDialog : ChromeWindow
	{
		public SystemUpdateInfoDialog()
		{
			InitializeComponent();
		}
	}
}
