/*
 * Contract for a help dialog that shows a product name, a help link and a QR code for that link.
 */
using System;
using Telvonex.UI.Mvvm;

namespace Client.Application.Help
{
	public interface IHelpQrDialogViewModel : IDialogViewModelBase
	{
		string ProductName { get; }
		Uri HelpUrl { get; }
		System.Windows.Media.ImageSource QrCodeImage { get; }
		void Initialize(string productName, Uri helpUrl);
	}
}
