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
	}
}
