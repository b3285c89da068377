/*
 * Holds the data for the help QR dialog. Initialize stores the product name and help link, then
 * asks the injected factory to render the link's absolute URI as the QR code image.
 */
using System;
using Telvonex.UI.Mvvm;
using CA.Core.Qr;

namespace Client.Application.Help.Private
{
	public class HelpQrDialogViewModel : DialogViewModelBase, IHelpQrDialogViewModel
	{
		private readonly IQrCodeImageFactory qrCodeImageFactory;

		public HelpQrDialogViewModel(IQrCodeImageFactory qrCodeImageFactory)
		{
			this.qrCodeImageFactory = qrCodeImageFactory;
		}
		
		public string ProductName
		{
			get { return Get<string>(); }
			private set { Set(value); }
		}

		public Uri HelpUrl
		{
			get { return Get<Uri>(); }
			private set { Set(value); }
		}

		public System.Windows.Media.ImageSource QrCodeImage
		{
			get { return Get<System.Windows.Media.ImageSource>(); }
			private set { Set(value); }
		}

		public void Initialize(string productName, Uri helpUrl)
		{
			ProductName = productName;
			HelpUrl = helpUrl;
			// helpUrl must not be null, since its AbsoluteUri is read here, after both properties
			// have already been set.
			QrCodeImage = this.qrCodeImageFactory.Generate(helpUrl.AbsoluteUri);
		}
	}
}
