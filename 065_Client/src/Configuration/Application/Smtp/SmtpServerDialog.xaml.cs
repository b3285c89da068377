/*
 * Code-behind of the SMTP server dialog. Besides loading its XAML, it copies each change in the
 * password box into the view model's password model.
 */
using System.Windows;
using System.Windows.Controls;
using Telvonex.UI.Mvvm;
using Client.Common.RenderWindow;

namespace Client.Configuration.Application.Smtp
{
	public partial class SmtpServerDialog : ChromeWindow
	{
		public SmtpServerDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Hands the typed password to the view model's password box model.
		/// </summary>
		private void OnPasswordChanged(object sender, System.Windows.RoutedEventArgs e)
		{
			if (DataContext is SmtpServerDialogViewModel viewModel && viewModel.PasswordViewModel != null)
			{
				// Clearing the dummy flag marks the password as typed by the user, so OnOk stores
				// it and sets HasPasswordChanged.
				viewModel.PasswordViewModel.IsShowingDummyPassword = false;
				viewModel.PasswordViewModel.Password = ((System.Windows.Controls.PasswordBox)sender).Password;
			}
		}
	}
}
