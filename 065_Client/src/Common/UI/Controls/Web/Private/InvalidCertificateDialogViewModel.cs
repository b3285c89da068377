using System.Globalization;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;

namespace Client.Common.UI.Controls.Web.Private
{
	/// <summary>
	/// This class represents the view model of the invalid certificate dialog.
	/// </summary>
	public class InvalidCertificateDialogViewModel : DialogViewModelBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="InvalidCertificateDialogViewModel"/> class.
		/// </summary>
		public InvalidCertificateDialogViewModel(IGeneralUserSettings generalUserSettings)
		{
			// Yes runs this command rather than a plain close, so the checkbox choice is stored
			// first.
			OkCommand = new RelayCommand(() =>
			{
				// The suppression setting is written only on Yes; No cancels without a command and
				// leaves it unchanged.
				generalUserSettings.DoNotShowAgainElements.IsInvalidCertificateWarningSuppressed = DoNotShowThisDialogAgain;
				// Closes the dialog with a true result once the setting is saved.
				DialogResultCommand.Execute(true);
			});
		}

		/// <summary>
		/// Certificate.
		/// </summary>
		public string Certificate
		{
			get => Get<string>();
			set => Set(value);
		}

		/// <summary>
		/// Certificate error code.
		/// </summary>
		public string ErrorCode
		{
			get => Get<string>();
			set => Set(value);
		}

		/// <summary>
		/// Source page.
		/// </summary>
		public string Page
		{
			get => Get<string>();
			set => Set(value);
		}

		/// <summary>
		/// Do not show this dialog again.
		/// </summary>
		public bool DoNotShowThisDialogAgain
		{
			get => Get<bool>();
			set => Set(value);
		}

		/// <summary>
		/// Error code message.
		/// </summary>
		public string ErrorCodeMessage => string.Format(CultureInfo.CurrentCulture, Client.Properties.Resources.InvalidCertificateDialog_ErrorCode, ErrorCode);

		/// <summary>
		/// Source page message.
		/// </summary>
		public string SourcePageMessage => string.Format(CultureInfo.CurrentCulture, Client.Properties.Resources.InvalidCertificateDialog_SourcePage, Page);
	}
}
