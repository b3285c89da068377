/*
 * Shows the modal warranty sign-in info dialog and reports whether the user accepted it. Each
 * ShowDialog call builds a fresh view model seeded with the current suppression setting and wires
 * its commands back into this service. The do-not-show-again command writes the check box state
 * into user settings. The two link commands open web pages through the language-adjusted link
 * opener.
 */
using Telvonex.UI.Mvvm;
using Client.Application.ApplicationWindow;
using Client.Application.Settings;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace Client.Management.DeviceWarranty.Private.UI
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Similar classes")]
    internal class LoginInfoDialogService : ILoginInfoDialogService
    {
        private readonly IViewService viewService;
        private readonly IMainWindowViewModel mainWindowViewModel;
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly ILanguageAdjustedWebLinkOpener languageAdjustedWebLinkOpener;

        /// <summary>
        /// Holds the view model of the most recent dialog, so the do-not-show-again handler can
        /// read its check box state.
        /// </summary>
        private LoginInfoDialogViewModel viewModel;

        public LoginInfoDialogService(IViewService viewService,
                                      IMainWindowViewModel mainWindowViewModel,
                                      IGeneralUserSettings generalUserSettings,
                                      ILanguageAdjustedWebLinkOpener languageAdjustedWebLinkOpener)
        {
            this.viewService = viewService;
            this.mainWindowViewModel = mainWindowViewModel;
            this.generalUserSettings = generalUserSettings;
            this.languageAdjustedWebLinkOpener = languageAdjustedWebLinkOpener;
        }

        public bool ShowDialog()
        {
            viewModel = new LoginInfoDialogViewModel
                        {
                            DoNotShowAgain = generalUserSettings.DoNotShowAgainElements.IsDeviceWarrantyLoginInfoSuppressed,
                            DoNotShowAgainCommand = new RelayCommand(OnDoNotShowAgainCommand),
                            TelvonexDeviceWarrantyWebLinkCommand = new RelayCommandAsync(OnTelvonexDeviceWarrantyWebLinkAsync),
                            NotSupportedDevicesWebLinkCommand = new RelayCommandAsync(OnNotSupportedDevicesWebLinkCommandAsync)
                        };

            // Only a true result from the view service counts as accepted; false or no result
            // reads as declined.
            return viewService.ShowDialog<LoginInfoDialog>(mainWindowViewModel, viewModel) == true;
        }

        private void OnDoNotShowAgainCommand()
        {
            // Copies the view model value into the setting that the start, refresh and synchronize
            // executors check before offering the popup.
            generalUserSettings.DoNotShowAgainElements.IsDeviceWarrantyLoginInfoSuppressed = viewModel.DoNotShowAgain;
        }

        private async Task OnTelvonexDeviceWarrantyWebLinkAsync()
        {
            const string fallback = "https://www.devicevendor.example[/]support/warranty-and-rma/warranty";
            // The constant is passed to the opener as its fallback address.
            await languageAdjustedWebLinkOpener.TryOpenInWebAsync(fallback);
        }

        private async Task OnNotSupportedDevicesWebLinkCommandAsync()
        {
            const string fallback = "https://www.devicevendor.example[/]support/my-inventory";
            // Same pattern as the warranty link, with its own fallback address.
            await languageAdjustedWebLinkOpener.TryOpenInWebAsync(fallback);
        }
    }
}
