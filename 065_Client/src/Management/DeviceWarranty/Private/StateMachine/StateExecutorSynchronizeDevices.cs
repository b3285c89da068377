/*
 * Sends the queued devices and the current access token to the synchronize client and stores the
 * updated records on success. Success returns to Idle with a proposed delay until the earliest
 * pending device should be ready. An invalid access token climbs a ladder of refresh, browser
 * sign-in or info popup, depending on what has been tried since idle. Any other unsuccessful
 * outcome without a chosen state, including cancellation, falls back to ResetPending. Cancel has
 * an effect only during one TryExecuteAsync call.
 */
using Telvonex.Core.Logging;
using Telvonex.Core.Logging.Private;
using Client.Application.Settings;
using Client.Management.DeviceWarranty.Private.Data;
using Client.Management.DeviceWarranty.Private.ServerDeviceSynchronize;
using Client.Management.DeviceWarranty.Private.ServerOauth;
using Client.Management.DeviceWarranty.Private.StorageService;
using Client.Management.DeviceWarranty.Private.UI;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Management.DeviceWarranty.Private.StateMachine
{
    internal class StateExecutorSynchronizeDevices : StateExecutorBase
    {
        private readonly IStorageService storageService;
        private readonly ITokenManager tokenManager;
        private readonly IDeviceSynchronizeClient deviceSynchronizeClient;
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly INetworkErrorPopup networkErrorPopup;
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Starting budget for runs made at NoGuiNoForce after a run at another GUI level; it sets
        /// how many of them pass true as the client's display flag.
        /// </summary>
        private readonly int maxNumberOfNoGuiSyncAttemptsForPendingDevices = 10;

        public StateExecutorSynchronizeDevices(StateMachineData stateMachineData,
                                               IStorageService storageService,
                                               ITokenManager tokenManager,
                                               IDeviceSynchronizeClient deviceSynchronizeClient,
                                               IGeneralUserSettings generalUserSettings,
                                               INetworkErrorPopup networkErrorPopup)
            : base(stateMachineData)
        {
            this.storageService = storageService;
            this.tokenManager = tokenManager;
            this.deviceSynchronizeClient = deviceSynchronizeClient;
            this.generalUserSettings = generalUserSettings;
            this.networkErrorPopup = networkErrorPopup;
            cancellationTokenSource = null;
        }

        public override async Task<StateResult> TryExecuteAsync()
        {
            ExecutionState? nextState = null;
            TimeSpan? proposedDelayUntilSynchronizePending = null;
            DeviceSynchronizeResult? resultOfSynchronizeDevices;
            try
            {
                cancellationTokenSource = new CancellationTokenSource();

                var tokens = await tokenManager.GetTokensAsync();

                // Returning here bypasses the ResetPending fallback below, so the machine stops
                // with no next state; the finally block still disposes the source.
                if (tokens?.AccessToken == null || StateMachineData.DevicesToSynchronize == null || StateMachineData.DevicesToSynchronize.Count == 0)
                {
                    Log.Error("Function called when class variables have wrong values");
                    return new StateResult(null);
                }

                // The flag is read from the counter before the counter is decremented. Example at
                // NoGuiNoForce with counter 2: the flag is true and the counter becomes 1, then
                // true and 0, then false and it stays 0. Any run at another GUI level sets the
                // flag true and restores the counter to 10.
                bool alwaysDisplayCalvavioInformationList = StateMachineData.GuiLevel != GuiLevel.NoGuiNoForce ||
                                                         StateMachineData.RemainingNumberOfNoGuiSyncAttemptsForPendingDevices > 0;
                StateMachineData.RemainingNumberOfNoGuiSyncAttemptsForPendingDevices = StateMachineData.GuiLevel != GuiLevel.NoGuiNoForce
                    ? maxNumberOfNoGuiSyncAttemptsForPendingDevices
                    : Math.Max(0, StateMachineData.RemainingNumberOfNoGuiSyncAttemptsForPendingDevices - 1);
                resultOfSynchronizeDevices = await deviceSynchronizeClient.TrySynchronizeDevicesAsync(StateMachineData.DevicesToSynchronize,
                                                                                                      tokens.AccessToken,
                                                                                                      alwaysDisplayCalvavioInformationList,
                                                                                                      cancellationTokenSource.Token);

                // Do not continue if cancelled
                cancellationTokenSource.Token.ThrowIfCancellationRequested();

                // Update result in case of success
                if (resultOfSynchronizeDevices == DeviceSynchronizeResult.Success)
                {
                    // A cancel during this write throws into the catch below; nextState is still
                    // null then, so the run ends in ResetPending.
                    await storageService.UpdateAsync(StateMachineData.DevicesToSynchronize, cancellationTokenSource.Token);

                    nextState = ExecutionState.Idle;

                    // Computed from the pending predictions on the list just stored.
                    proposedDelayUntilSynchronizePending = GetTimeToWaitToSynchronizePending();
                }
                else if (resultOfSynchronizeDevices == DeviceSynchronizeResult.InvalidAccessToken)
                {
                    nextState = GetNextStateAtAuthorizationFailure();
                }
                else if (resultOfSynchronizeDevices == DeviceSynchronizeResult.CouldNotReachServerOrOtherError &&
                         StateMachineData.GuiLevel == GuiLevel.ForceLoginIfNeeded)
                {
                    // nextState stays null here, so the fallback below sends the run to
                    // ResetPending.
                    networkErrorPopup.ShowDialogUpdateFailure();
                }
            }
            catch (OperationCanceledException)
            {
                // Reached when any awaited call in the try throws on cancellation; the result is
                // assigned here because the try may have thrown before the client call returned.
                resultOfSynchronizeDevices = DeviceSynchronizeResult.Canceled;
                Log.Info("Cancelled");
            }
            finally
            {
                cancellationTokenSource?.Dispose();
                cancellationTokenSource = null;
            }

            // Any non-success that has not already picked a next state goes to ResetPending with
            // no delay.
            if (resultOfSynchronizeDevices != DeviceSynchronizeResult.Success && nextState == null)
            {
                // Example: an invalid access token after both a refresh and a browser sign-in
                // since idle gets null from the ladder and ends here, as does a network failure at
                // a GUI level other than ForceLoginIfNeeded.
                nextState = ExecutionState.ResetPending;
                proposedDelayUntilSynchronizePending = null;
            }
            return new StateResult(nextState, proposedDelayUntilSynchronizePending);
        }

        public override void Cancel()
        {
            cancellationTokenSource?.Cancel();
        }

        /// <summary>
        /// Returns null when no queued device has a pending prediction. Otherwise it returns the
        /// time from now to the earliest prediction, kept between 30 seconds and 10 minutes.
        /// Example: earliest 4 minutes ahead gives 4 minutes, 25 minutes ahead gives 10 minutes,
        /// and one already past gives 30 seconds.
        /// </summary>
        private TimeSpan? GetTimeToWaitToSynchronizePending()
        {
            TimeSpan? proposedDelayUntilSynchronizePending = null;

            DateTime timeNowUtc = DateTime.UtcNow;

            // Find the first synchronize information
            DateTime firstSynchronizePending = DateTime.MaxValue;
            foreach (var device in StateMachineData.DevicesToSynchronize)
            {
                if (device.WarrantyPendingReadyPrediction != null && device.WarrantyPendingReadyPrediction < firstSynchronizePending)
                {
                    firstSynchronizePending = (DateTime)device.WarrantyPendingReadyPrediction;
                }
            }

            if (firstSynchronizePending != DateTime.MaxValue) // If at least one device is registered as pending
            {
                proposedDelayUntilSynchronizePending = firstSynchronizePending - timeNowUtc;
                if (proposedDelayUntilSynchronizePending > TimeSpan.FromMinutes(10))
                {
                    proposedDelayUntilSynchronizePending = TimeSpan.FromMinutes(10); // Restrict max sleep to 10 minutes
                }
                else if (proposedDelayUntilSynchronizePending < TimeSpan.FromSeconds(30))
                {
                    proposedDelayUntilSynchronizePending = TimeSpan.FromSeconds(30); // Set min sleep to 30 seconds to avoid having to high server load if e g some time is passed already
                }
            }
            return proposedDelayUntilSynchronizePending;
        }

        /// <summary>
        /// Each rung is tried at most once per idle period: refresh first, then sign-in or the info
        /// popup. Sign-in comes only at ForceLoginIfNeeded, and the popup only at
        /// PopupRequestIfEnabled when it is not suppressed. When no rung applies, it returns null,
        /// which sends the run to ResetPending.
        /// </summary>
        private ExecutionState? GetNextStateAtAuthorizationFailure()
        {
            // The access token has not shown to be valid

            // Revalidate access key using refresh key if not already tested
            if (!StateMachineData.HasRefreshedTokensSinceIdle)
            {
                return ExecutionState.RefreshTokensUsingRefreshKey;
            }

            // The GUI checks sit inside this test, so after one browser sign-in since idle no
            // further UI is offered.
            if (!StateMachineData.HasShownBrowserLoginSinceIdle)
            {
                // Try browser at authorization error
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
            }

            // End failure processing
            return null;
        }
    }
}
