/*
 * Code-behind for the status bar item; its constructor only loads the XAML-defined content.
 */
using System.Windows.Controls.Primitives;

namespace Client.Application.StatusBar
{
	/// <summary>
	/// Interaction logic for SecureRemoteAccessV2UsageStatusBarItem.xaml
	/// </summary>
	public partial class SecureRemoteAccessV2UsageStatusBarItem : StatusBarItem
	{
		public SecureRemoteAccessV2UsageStatusBarItem()
		{
			this.InitializeComponent();
		}
	}
}
