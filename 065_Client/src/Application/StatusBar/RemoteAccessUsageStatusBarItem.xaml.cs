/*
 * Code-behind for the remote-access usage status bar item; it loads its XAML.
 */
namespace Client.Application.StatusBar
{
	using System.Windows.Controls.Primitives;

	public partial class RemoteAccessUsageStatusBarItem : StatusBarItem
	{
		public RemoteAccessUsageStatusBarItem()
		{
			this.InitializeComponent();
		}
	}
}
