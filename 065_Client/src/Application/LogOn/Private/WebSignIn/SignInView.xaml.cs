/*
 * Code-behind for the sign-in window; it only loads its XAML.
 */
namespace Client.Application.LogOn.Private.WebSignIn
{
	using Client.Common.RenderWindow;

	public partial class SignInView : ChromeWindow
	{
		public SignInView()
		{
			this.InitializeComponent();
		}
	}
}
