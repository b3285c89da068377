/*
 * View model for the device warranty settings page. It exposes static resource labels and bound
 * state drawn from the warranty manager. The state is refreshed once in the constructor and again
 * on each GuiInfoMightHaveChanged event, by querying the manager asynchronously through the
 * dispatcher. The signedIn flag set during that refresh decides whether the sign-in/out command
 * signs out or starts sign-in, and whether registration updates are enabled.
 */
using System.Windows.Input;
using Client.Application.Settings;
using Client.Management.DeviceWarranty;
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Threading;
using Telvonex.UI.Mvvm;
using Client.Properties;

namespace Client.Configuration.ConnectedServices.DeviceWarranty
{
    internal class DeviceWarrantySettingsViewModel : ViewModelBase
    {
        private readonly IDeviceWarrantyManager deviceWarrantyManager;
        private readonly IGeneralUserSettings generalUserSettings;
        /// <summary>
        /// Cached from the last refresh, it is true when the manager reported a login expiry time,
        /// and it stays as it is until the next refresh runs.
        /// </summary>
        private bool signedIn;

        public DeviceWarrantySettingsViewModel(
            IDeviceWarrantyManager deviceWarrantyManager,
            IGeneralUserSettings generalUserSettings)
        {
            this.deviceWarrantyManager = deviceWarrantyManager;
            this.generalUserSettings = generalUserSettings;

            UpdateRegistrationCommand = new RelayCommand(UpdateRegistration);
            LoginInfoDoNotShowPopupWindowCommand = new RelayCommand(UpdateLoginInfoDoNotShowPopupWindow);
            SignInOutCommand = new RelayCommandAsync(SignInOutAsync);

            // The first refresh is queued before the event is subscribed, and later manager
            // changes then trigger further refreshes through the handler.
            UpdateGui();
            deviceWarrantyManager.GuiInfoMightHaveChanged += OnDeviceWarrantyManagerInfoForGuiEvent;
        }

        #region Properties

        public static string Title => Resources.DeviceWarrantyConfigure_Title;
        public static string SubHeaderRegisterNewDevices =>
            Resources.DeviceWarrantyConfigure_SubHeaderRegisterNewDevices;
        /// <summary>
        /// The trailing space separates the label from the status text that follows it.
        /// </summary>
        public static string SignInStatusLabel => Resources.DeviceWarrantyConfigure_SignInStatusTextAndColon + " ";

        public string SignInInformation
        {
            get => Get<string>(nameof(SignInInformation));
            set => Set(value, nameof(SignInInformation));
        }

        public string SignInOutLabel
        {
            get => Get<string>(nameof(SignInOutLabel));
            set => Set(value, nameof(SignInOutLabel));
        }

        public static string UpdateRegistrationLabel => Resources.DeviceWarrantyConfigure_UpdateRegistrationButtonLabel;
        public static string UpdateRegistrationToolTip => Resources.DeviceWarrantyConfigure_UpdateRegistrationButtonToolTip;

        public bool UpdateRegistrationEnabled
        {
            get => Get<bool>(nameof(UpdateRegistrationEnabled));
            set => Set(value, nameof(UpdateRegistrationEnabled));
        }


        public static string SubHeaderSettings => Resources.DeviceWarrantyConfigure_SubHeaderSettings;
        public static string LoginInfoDoNotShowPopupWindowLabel => Resources.DeviceWarrantyConfigure_LoginInfoDoNotShowPopupWindowLabel;

        public bool LoginInfoDoNotShowPopupWindowChecked
        {
            get => Get<bool>(nameof(LoginInfoDoNotShowPopupWindowChecked));
            set => Set(value, nameof(LoginInfoDoNotShowPopupWindowChecked));
        }
        #endregion

        #region Commands

        public ICommand LoginInfoDoNotShowPopupWindowCommand { get; }
        public ICommand UpdateRegistrationCommand { get; }
        public ICommand SignInOutCommand { get; }

        private void UpdateRegistration()
        {
            // Asks the manager to register all devices, forcing a login first if none is active.
            deviceWarrantyManager.CallForDeviceRegistration(
                GuiLevel.ForceLoginIfNeeded, DeviceSelectionPolicy.All);
        }

        private void UpdateLoginInfoDoNotShowPopupWindow()
        {
            // Copies the bound check box state into the user settings each time the command runs.
            generalUserSettings.DoNotShowAgainElements.IsDeviceWarrantyLoginInfoSuppressed =
                LoginInfoDoNotShowPopupWindowChecked;
        }

        /// <summary>
        /// Branches on the cached flag, so the action depends on the state seen at the last
        /// refresh.
        /// </summary>
        private async Task SignInOutAsync()
        {
            if (signedIn)
            {
                await SignOutAsync();
            }
            else
            {
                SignIn();
            }
        }

        private void SignIn()
        {
            // Uses the same registration call with the LoginOnly policy, so the command starts the
            // login flow.
            deviceWarrantyManager.CallForDeviceRegistration(
                GuiLevel.ForceLoginIfNeeded, DeviceSelectionPolicy.LoginOnly);
        }

        private async Task SignOutAsync()
        {
            // Drops the stored tokens, and the page shows signed-out state only after the next
            // refresh runs.
            await deviceWarrantyManager.DropTokensAsync();
        }
        
        #endregion

        private void OnDeviceWarrantyManagerInfoForGuiEvent(object sender, EventArgs e)
        {
            UpdateGui();
        }

        private void UpdateGui()
        {
            // Queues UpdateGuiAsync on the dispatcher of the thread that calls UpdateGui and does
            // not wait for it, so the properties change later.
            Dispatcher.CurrentDispatcher.InvokeAsync(UpdateGuiAsync);
        }

        private async Task UpdateGuiAsync()
        {
            DeviceWarrantySettingsInfo info = await deviceWarrantyManager.GetInfoForGuiAsync();
            LoginInfoDoNotShowPopupWindowChecked = info.LoginInfoDoNotShowAgainStatus;
            // Having an expiry time is the only test used for being signed in.
            signedIn = info.CurrentLoginExpireTime.HasValue;
            if (signedIn)
            {
                // Fills the resource format with the expiry date and time, converted to local
                // time.
                SignInInformation = string.Format(CultureInfo.CurrentCulture,
                    Resources.DeviceWarrantyConfigure_SignInInformationValidUntil,
                    info.CurrentLoginExpireTime?.ToLocalTime().ToShortDateString() ?? "",
                    info.CurrentLoginExpireTime?.ToLocalTime().ToShortTimeString() ?? ""
                    );
            }
            else
            {
                // When not signed in, a failed attempt to open the browser for login shows the
                // failure text instead of the plain not-signed-in text.
                SignInInformation = info.LastTryToOpenBrowserForOauthLoginFailed ?
                    Resources.DeviceWarrantyConfigure_SignInInformationFailure :
                    Resources.DeviceWarrantyConfigure_SignInInformationNotSignedIn;
            }

            SignInOutLabel = signedIn
                ? Resources.DeviceWarrantyConfigure_SignOutButtonLabel
                : Resources.DeviceWarrantyConfigure_SignInButtonLabel;
            // The registration update button is enabled only while signed in.
            UpdateRegistrationEnabled = signedIn;
        }

    }
}
