/*
 * Code-behind for the update status bar item; it only loads its XAML.
 */
using System.Windows.Controls.Primitives;

namespace Client.Configuration.ConnectedServices.PribeVoUpdate
{
	public partial class SystemUpdateStatusBarItem : StatusBarItem
	{
		public SystemUpdateStatusBarItem()
		{
			InitializeComponent();
		}
	}
}
