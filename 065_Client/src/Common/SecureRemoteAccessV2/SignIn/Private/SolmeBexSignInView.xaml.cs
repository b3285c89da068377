/*
 * Code-behind for the sign-in window; it only loads the XAML-defined content.
 */
using System.Windows;

namespace Client.Common.SecureRemoteAccessV2.SignIn.Private
{
	public partial class SolmeBexSignInView : Window
	{
		public SolmeBexSignInView()
		{
			InitializeComponent();
		}
	}
}
