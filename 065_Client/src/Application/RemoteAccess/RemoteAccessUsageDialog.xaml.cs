/*
 * Code-behind for the remote-access usage dialog; it only loads its XAML.
 */
namespace Client.Application.RemoteAccess
{
	using Client.Common.RenderWindow;

	public partial class RemoteAccessUsageDialog : ChromeWindow
	{
		public RemoteAccessUsageDialog()
		{
			this.InitializeComponent();
		}
	}
}
