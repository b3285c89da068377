using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.RenderWindow;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;

namespace Client.Management.DevicePassword.Internal
{
	/// <summary>
	/// Interaction logic for AddUserDialog.xaml.
	/// </summary>
	[SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP1304:NonPrivateReadonlyFieldsMustBeginWithUpper", Justification = "Field is used in XAML.")]
	public partial class AddUserDialog : ChromeWindow
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AddUserDialog"/> class.
		/// </summary>
		public AddUserDialog()
		{
			InitializeComponent();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// Size follows the content once the window is loaded. ResizeMode is NoResize, so the
			// user cannot change it.
			this.SizeToContent = SizeToContent.WidthAndHeight;

			// Set focus to name text box
			FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this), nameTextBox);
		}

		/// <summary>
		/// Hands the typed password to the view model, which validates it and adds the user with it;
		/// it is kept nowhere else.
		/// </summary>
		private void OnPasswordChanged(object sender, RoutedEventArgs e)
		{
			if (DataContext is AddUserDialogViewModel viewModel)
			{
				viewModel.Password = PasswordBox.Password;
			}
		}

		private void OnConfirmPasswordChanged(object sender, RoutedEventArgs e)
		{
			if (DataContext is AddUserDialogViewModel viewModel)
			{
				viewModel.ConfirmPassword = ConfirmPasswordBox.Password;
			}
		}
	}
}
