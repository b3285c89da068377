/*
 * Builds the address of the online what's-new help page for the running product version and opens
 * it, either in an in-app web tab or in the external browser. Both opening paths first check
 * internet availability, and when offline they log a warning without opening anything. Every
 * address is the fixed root plus a product query. A version section is added when the major part
 * of the product version is above zero.
 */
using System;
using System.Globalization;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CA.Core;
using CA.Core.ApplicationSettings;
using CA.Core.Net;
using CA.Core.Processes;
using Client.Properties;
using Client.Tabs;

namespace Client.Application.WhatsNew.Private {
	[SingleInstance]
	internal class WhatsNewService : IWhatsNewService {
		private const string RootAddress = "https://help.vendor.example";
		private const string ProductFolder = "what-is-new-in-camera-station-pro";
		private readonly IInternetAvailabilityService internetAvailabilityService;
		private readonly IOpenTabService openTabService;
		private readonly IProductInformation productInformation;
		private readonly IProcessService processService;
		public WhatsNewService(IInternetAvailabilityService internetAvailabilityService, IOpenTabService openTabService, IProductInformation productInformation,
				IProcessService processService) {
			this.internetAvailabilityService = internetAvailabilityService;
			this.openTabService = openTabService;
			this.productInformation = productInformation;
			this.processService = processService;
		}

		/// <summary>
		/// The optional topic goes straight into the section parameter; null or empty gives the
		/// product page without a section.
		/// </summary>
		public void OpenWhatsNewTab(string topic = null) {
			if (!internetAvailabilityService.IsConnectedToInternet) {
				Log.Warn($"Failed to open what's new tab, no internet connection");
				return;
			}

			var address = BuildAddress(topic);
			openTabService.OpenWebPage(address, Resources.WhatsNew, default);
		}

		public void OpenWhatsNewPage() {
			if (!internetAvailabilityService.IsConnectedToInternet) {
				Log.Warn($"Failed to open what's new page, no internet connection");
				return;
			}

			var address = GetWhatsNewAddress();
			// If the external browser cannot be opened, the same address is shown in an internal
			// web tab instead.
			var opened = processService.TryOpen(new Uri(address));
			if (!opened) {
				Log.Warn("Failed to open what's new in external browser. Fall back to internal web tab");
				openTabService.OpenWebPage(address, Resources.WhatsNew, default);
			}
		}

		/// <summary>
		/// Unlike the two open methods, this does no connectivity check.
		/// </summary>
		public string GetWhatsNewAddress() {
			var product = new SoftwareVersion(productInformation.ProductVersion);
			var topic = string.Empty;
			// A major of zero or less leaves the topic empty, so no section is added. Example: a
			// product version of 5.2 gives camera-station-5-2, and the invariant culture keeps the
			// digits independent of locale.
			if (product.Version.Major > 0) {
				topic = string.Format(CultureInfo.InvariantCulture, "camera-station-{0}-{1}", product.Version.Major, product.Version.Minor);
			}

			return BuildAddress(topic);
		}

		private static string BuildAddress(string topic) {
			var query = $"product={ProductFolder}";
			// The topic is inserted as given, without URL escaping.
			if (!string.IsNullOrEmpty(topic)) {
				query += $"&section={topic}";
			}

			// Always absolute, e.g.
			// RootAddress?product=what-is-new-in-camera-station-pro&section=camera-station-5-2.
			return $"{RootAddress}?{query}";
		}
	}
}
