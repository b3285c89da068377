using System.Windows;

namespace Client.Common.UI.Controls.Web.Private
{
	/// <summary>
	/// Interaction logic for AuthenticationDialog.xaml
	/// </summary>
	public partial class AuthenticationDialog : Client.Common.RenderWindow.ChromeWindow
	{
		/// <summary>
		/// Builds the controls declared in AuthenticationDialog.xaml; bindings read from the
		/// DataContext.
		/// </summary>
		public AuthenticationDialog()
		{
			InitializeComponent();
		}
	}
}
