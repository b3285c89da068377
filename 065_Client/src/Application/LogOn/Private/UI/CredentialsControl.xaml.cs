using System.Windows;
using System.Windows.Controls;

namespace Client.Application.LogOn.Private.UI
{
	/// <summary>
	///     Interaction logic for CredentialsControl.xaml
	/// </summary>
	public partial class CredentialsControl : UserControl
	{
		public CredentialsControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Focuses the current-user option, or the user-name box when another user is selected.
		/// With neither checked, nothing gets focus.
		/// </summary>
		private void CredentialsControl_OnLoaded(object sender, RoutedEventArgs e)
		{
			if (this.currentWindowsUserRadioButton.IsChecked == true)
				this.currentWindowsUserRadioButton.Focus();
			else if (this.otherUserUserRadioButton.IsChecked == true)
				this.userNameTextBox.Focus();
		}

		/// <summary>
		/// Hands the typed password to the view model, which writes it into the chosen servers'
		/// data on log on; the box is new (empty) each time the page is shown.
		/// </summary>
		private void PasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
		{
			if (this.DataContext is CredentialsControlViewModel viewModel)
				viewModel.Password = this.passwordBox.Password;
		}
	}
}
