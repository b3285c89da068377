/*
 * Backs the what's-new splash dialog by exposing the product name and the what's-new address, both
 * fixed at construction, along with three commands. One command closes the dialog with a positive
 * result and then opens the page through the what's-new service. Another closes it with a negative
 * result. The third opens the address in the external browser and leaves the dialog open.
 */
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CA.Core.Net;
using CA.Core.Processes;
using Client.Common;
using Client.Common.UI.Customization;

namespace Client.Application.WhatsNew.Private {
	internal class WhatIsNewSplashViewModel : DialogViewModelBase, IWhatIsNewSplashViewModel {
		private readonly IWhatsNewService whatsNewService;
		private readonly IProcessService processService;
		public WhatIsNewSplashViewModel(ICustomizationClientSettings customizationClientSettings, IProductNames productNames, IWhatsNewService whatsNewService,
				IInternetAvailabilityService internetAvailabilityService, IProcessService processService) {
			CustomizationClientSettings = customizationClientSettings;
			this.whatsNewService = whatsNewService;
			InternetAvailabilityService = internetAvailabilityService;
			this.processService = processService;
			OpenWhatsNewCommand = new RelayCommand(OpenWhatsNew);
			OpenOnlineWhatsNewCommand = new RelayCommand(OpenOnlineWhatsNew);
			CloseDialogCommand = new RelayCommand(CloseDialog);

			ProductName = productNames.ClientProductName;
			WhatsNewAddress = whatsNewService.GetWhatsNewAddress();
		}

		public string ProductName {
			get => Get<string>();
			set => Set(value);
		}

		public string WhatsNewAddress {
			get => Get<string>();
			set => Set(value);
		}

		public ICustomizationClientSettings CustomizationClientSettings {
			get => Get<ICustomizationClientSettings>();
			set => Set(value);
		}

		public IInternetAvailabilityService InternetAvailabilityService { get; }
		public ICommand OpenWhatsNewCommand { get; }
		public ICommand OpenOnlineWhatsNewCommand { get; }
		public ICommand CloseDialogCommand { get; }

		private void OpenWhatsNew() {
			// The dialog result is set before the page is opened; the service then checks
			// connectivity and falls back to an in-app tab if the browser cannot start.
			DialogResultCommand.Execute(true);
			whatsNewService.OpenWhatsNewPage();
		}

		private void CloseDialog() {
			// Negative result only; nothing is opened.
			DialogResultCommand.Execute(false);
		}

		private void OpenOnlineWhatsNew() {
			Log.Info("ControlEvent - Opening what's new in external browser");
			// The address from GetWhatsNewAddress is always absolute, which this Uri constructor
			// requires. The success flag of TryOpen is discarded, and no connectivity check or tab
			// fallback is made here.
			_ = processService.TryOpen(new System.Uri(WhatsNewAddress));
		}
	}
}
