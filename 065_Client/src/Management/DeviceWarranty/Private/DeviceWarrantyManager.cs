/*
 * Serves as the entry point for device warranty registration. It forwards requests to the
 * registration state machine and builds the settings view data from stored tokens, user settings
 * and the OAuth client. The constructor subscribes to the state machine's change event and
 * re-raises it under this object's own event, so GUI listeners only need this object. Dropping
 * tokens is handed to the state machine, not to the token manager.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using CA.Core.Telemetring;
using Client.Application.Settings;
using Client.Management.DeviceWarranty.Private.ServerOauth;
using Client.Management.DeviceWarranty.Private.StateMachine;

namespace Client.Management.DeviceWarranty.Private
{
    [SingleInstance]
    internal class DeviceWarrantyManager : IDeviceWarrantyManager
    {
        private readonly ITokenManager tokenManager;
        private readonly IDeviceRegisterStateMachine deviceRegisterManager;
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly IOauthClientDeviceWarranty oauthClientDeviceWarranty;

        public DeviceWarrantyManager(ITokenManager tokenManager, IDeviceRegisterStateMachine deviceRegisterManager, IGeneralUserSettings generalUserSettings,
            IOauthClientDeviceWarranty oauthClientDeviceWarranty)
        {
            this.tokenManager = tokenManager;
            this.deviceRegisterManager = deviceRegisterManager;
            this.generalUserSettings = generalUserSettings;
            this.oauthClientDeviceWarranty = oauthClientDeviceWarranty;
            // The subscription is made once at construction, so each change the state machine
            // reports afterwards is relayed for as long as this instance exists.
            this.deviceRegisterManager.GuiInfoMightHaveChanged += this.OnDeviceRegisterManagerGuiInfoMightHaveChanged;
        }

        public event EventHandler GuiInfoMightHaveChanged;

        public void CallForDeviceRegistration(GuiLevel guiLevel, DeviceSelectionPolicy deviceSelection)
        {
            // Only this overload records an "Obtain" telemetry event, with both arguments as text.
            // The delayed overload below starts the request without telemetry.
            var parameters = new Dictionary<string, string> { { "guiLevel", guiLevel.ToString() }, { "deviceSelection", deviceSelection.ToString() } };
            Telemetry.EventDynamicKey(TelemetryCategory.DeviceWarranty, "Obtain", parameters);
            this.deviceRegisterManager.InitiateRequest(guiLevel, deviceSelection);
        }

        public void CallForDeviceRegistration(GuiLevel guiLevel, DeviceSelectionPolicy deviceSelection, TimeSpan initialWaitTime)
        {
            this.deviceRegisterManager.InitiateRequestWithDelay(guiLevel, deviceSelection, initialWaitTime);
        }

        public async Task DropTokensAsync()
        {
            await this.deviceRegisterManager.DropTokenAsync();
        }

        public async Task<DeviceWarrantySettingsInfo> GetInfoForGuiAsync()
        {
            var tokens = await this.tokenManager.GetTokensAsync();
            // This is null when no tokens are stored, and the GUI then gets no refresh-token
            // expiry.
            var refreshTokenExpireDate = tokens?.RefreshTokenApproximateExpireTimeUtc;
            var isSuppressed = generalUserSettings.DoNotShowAgainElements.IsDeviceWarrantyLoginInfoSuppressed;
            return new DeviceWarrantySettingsInfo(isSuppressed, refreshTokenExpireDate, this.oauthClientDeviceWarranty.LastTryToOpenBrowserFailed);
        }

        private void OnDeviceRegisterManagerGuiInfoMightHaveChanged(object sender, EventArgs e)
        {
            this.GuiInfoMightHaveChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
