/*
 * Starts a warranty run. It reads the stored device records and keeps those that the current
 * DeviceSelection policy selects in StateMachineData.DevicesToSynchronize. It then chooses the
 * next state from how fresh the cached tokens are and from the GUI level. With devices queued, a
 * fresh access token goes straight to synchronization, and a stale one with a usable refresh token
 * goes to refresh. Otherwise sign-in is forced, offered through the info popup, or skipped. With
 * nothing to synchronize, only ForceLoginIfNeeded leads anywhere but Idle. Nothing in this state
 * can be cancelled.
 */
using Telvonex.Core.Logging;
using Telvonex.Core.Logging.Private;
using Client.Application.Settings;
using System;
using System.Linq;
using System.Threading.Tasks;
using Client.Management.DeviceWarranty.Private.ServerOauth;
using Client.Management.DeviceWarranty.Private.StorageService;
using Client.Management.DeviceWarranty.Private.Data;

namespace Client.Management.DeviceWarranty.Private.StateMachine
{
    internal class StateExecutorStartingAndGettingDeviceList : StateExecutorBase
    {
        private readonly IStorageService storageService;
        private readonly ITokenManager tokenManager;
        private readonly IGeneralUserSettings generalUserSettings;

        public StateExecutorStartingAndGettingDeviceList(StateMachineData stateMachineData,
                                                         IStorageService storageService,
                                                         ITokenManager tokenManager,
                                                         IGeneralUserSettings generalUserSettings)
            : base(stateMachineData)
        {
            this.storageService = storageService;
            this.tokenManager = tokenManager;
            this.generalUserSettings = generalUserSettings;
        }

        public override async Task<StateResult> TryExecuteAsync()
        {
            var deviceWarrantyInfoList = storageService.TryGetDeviceWarrantyInfo();

            // A null list stops the machine with no next state, and DevicesToSynchronize keeps
            // whatever value it had before.
            if (deviceWarrantyInfoList == null)
            {
                Log.Error("Invalid value at deviceWarrantyInfoList when calling private function");
                return new StateResult(null);
            }

            // The filtered list goes into shared state, where the synchronize step and the refresh
            // step's success branch read it; ToList makes it non-null here even when empty.
            StateMachineData.DevicesToSynchronize = deviceWarrantyInfoList
                                                    .Select(e => e)
                                                    .Where(e => DeviceShouldBeSynchronizedWithTelvonexServer(e, StateMachineData.DeviceSelection))
                                                    .ToList();

            var tokens = await tokenManager.GetTokensAsync();
            DateTime nowUtc = DateTimeOffset.UtcNow.UtcDateTime;
            // Example of the margin: a token expiring 30 seconds from now counts as not ok, while
            // one expiring in 60 seconds counts as ok; a null token set makes both flags false.
            bool accessTokenSeemsOk = tokens != null && tokens.AccessTokenApproximateExpireTimeUtc > nowUtc + TimeSpan.FromSeconds(40); // Request token if it will expire in 40 seconds to be sure that it is valid when it is supposed to be used, i e it has some margin
            bool refreshTokenSeemsOk = tokens != null && tokens.RefreshTokenApproximateExpireTimeUtc > nowUtc + TimeSpan.FromSeconds(40); // Request token if it will expire in 40 seconds to be sure that it is valid when it is supposed to be used, i e it has some margin
            ExecutionState nextState = GetNextState(accessTokenSeemsOk, refreshTokenSeemsOk);
            return new StateResult(nextState);
        }

        public override void Cancel()
        {
            // There is nothing meaningful to cancel in this state
        }

        private static bool DeviceShouldBeSynchronizedWithTelvonexServer(DeviceData deviceDataDataBase,
                                                                     DeviceSelectionPolicy deviceSelection)
        {
            // For NeverSynchronizedAndPending, a device with no WarrantyLastSync is picked even
            // without a prediction, and a synced device is picked only while it still has a
            // WarrantyPendingReadyPrediction.
            switch (deviceSelection)
            {
                case DeviceSelectionPolicy.LoginOnly:
                    return false; // Perform no selection
                case DeviceSelectionPolicy.All:
                    return true; // With this policy, all devices always should be synchronized
                case DeviceSelectionPolicy.NeverSynchronizedAndPending:
                    return deviceDataDataBase.WarrantyLastSync == null || deviceDataDataBase.WarrantyPendingReadyPrediction != null;
                case DeviceSelectionPolicy.PendingOnly:
                    return deviceDataDataBase.WarrantyPendingReadyPrediction != null;
                default:
                    // An unknown policy value selects no device, after logging an error.
                    Log.Error("Enum DeviceSelection extended without extension of its using code");
                    return false;
            }
        }

        private ExecutionState GetNextState(bool accessTokenSeemsOk, bool refreshTokenSeemsOk)
        {
            // There is no need to update anything

            if (StateMachineData.DevicesToSynchronize.Count == 0)
            {
                // With nothing to synchronize, the run only serves to sign in: a usable refresh
                // token is tried first, otherwise the browser opens. The access token is not
                // checked on this path.
                if (StateMachineData.GuiLevel == GuiLevel.ForceLoginIfNeeded)
                {
                    return refreshTokenSeemsOk ? ExecutionState.RefreshTokensUsingRefreshKey : ExecutionState.BrowserLogin;
                }

                // Other GUI levels with no devices end at Idle even when the tokens are stale.
                return ExecutionState.Idle;
            }

            if (accessTokenSeemsOk)
            {
                return ExecutionState.SynchronizeDevices;
            }

            if (refreshTokenSeemsOk)
            {
                return ExecutionState.RefreshTokensUsingRefreshKey;
            }

            // From here on neither token is usable, so only user interaction can recover.
            if (StateMachineData.GuiLevel == GuiLevel.ForceLoginIfNeeded)
            {
                return ExecutionState.BrowserLogin;
            }
            if (StateMachineData.GuiLevel == GuiLevel.PopupRequestIfEnabled &&
                !generalUserSettings.DoNotShowAgainElements.IsDeviceWarrantyLoginInfoSuppressed)
            {
                // Show info window if not already shown
                return StateMachineData.HasShownPopupWindowInfoSinceIdle
                    ? ExecutionState.BrowserLogin
                    : ExecutionState.PopupWindowInfo;
            }

            // Any other GUI level, or a suppressed popup, ends at Idle without starting sign-in.
            return ExecutionState.Idle;
        }
    }
}
