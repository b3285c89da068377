/*
 * Tries to renew the access token with the stored refresh token and picks the next state from the
 * outcome. On success, queued devices lead to synchronization. An access failure escalates toward
 * browser sign-in or the info popup, depending on the GUI level and on what has already been shown
 * since idle. A general failure under ForceLoginIfNeeded shows a network error dialog. A cancelled
 * run, or any outcome other than Ok and AccessFailure, yields no next state. The attempt is
 * recorded in HasRefreshedTokensSinceIdle, which the synchronize step reads to avoid refreshing
 * twice.
 */
using Client.Application.Settings;
using Client.Management.DeviceWarranty.Private.ServerOauth;
using Client.Management.DeviceWarranty.Private.UI;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Management.DeviceWarranty.Private.StateMachine
{
    internal class StateExecutorRefreshTokensUsingRefreshKey : StateExecutorBase
    {
        private readonly ITokenManager tokenManager;
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly INetworkErrorPopup networkErrorPopup;
        private CancellationTokenSource cancellationTokenSource;

        public StateExecutorRefreshTokensUsingRefreshKey(StateMachineData stateMachineData,
                                                         ITokenManager tokenManager,
                                                         IGeneralUserSettings generalUserSettings,
                                                         INetworkErrorPopup networkErrorPopup)
            : base(stateMachineData)
        {
            this.tokenManager = tokenManager;
            this.generalUserSettings = generalUserSettings;
            this.networkErrorPopup = networkErrorPopup;
            cancellationTokenSource = null;
        }

        public override async Task<StateResult> TryExecuteAsync()
        {
            ExecutionState? nextState = null;
            try
            {
                cancellationTokenSource = new CancellationTokenSource();

                Oauth.OauthResult oauthResult = await tokenManager.TryRefreshTokensWithRefreshTokenAsync(cancellationTokenSource.Token);

                // Continue if not cancelled
                if (!cancellationTokenSource.Token.IsCancellationRequested)
                {
                    if (oauthResult == Oauth.OauthResult.Ok)
                    {
                        nextState = GetNextStateAtSuccess();
                    }
                    else if (oauthResult == Oauth.OauthResult.AccessFailure)
                    {
                        nextState = GetNextStateAtAuthorizationFailure();
                    }
                    else if (oauthResult == Oauth.OauthResult.OtherFailure &&
                             StateMachineData.GuiLevel == GuiLevel.ForceLoginIfNeeded)
                    {
                        networkErrorPopup.ShowDialogUpdateFailure();
                    }
                }
            }
            finally
            {
                cancellationTokenSource?.Dispose();
                cancellationTokenSource = null;
            }

            // Recorded even when the refresh failed or was cancelled, so a later authorization
            // failure during synchronization skips the refresh and goes straight to sign-in
            // handling.
            StateMachineData.HasRefreshedTokensSinceIdle = true;
            return new StateResult(nextState);
        }

        public override void Cancel()
        {
            cancellationTokenSource?.Cancel();
        }

        private ExecutionState GetNextStateAtSuccess()
        {
            // The null-conditional comparison is false when the list is null, so a missing list
            // falls through to Idle just as an empty one does.
            if (StateMachineData.DevicesToSynchronize?.Count > 0)
            {
                return ExecutionState.SynchronizeDevices;
            }

            return ExecutionState.Idle;
        }

        private ExecutionState? GetNextStateAtAuthorizationFailure()
        {
            // Once browser sign-in has been tried since idle, returning null stops the refresh and
            // sign-in states from handing over to each other again.
            if (StateMachineData.HasShownBrowserLoginSinceIdle)
            {
                return null; // Break loop
            }
            if (StateMachineData.GuiLevel == GuiLevel.ForceLoginIfNeeded)
            {
                return ExecutionState.BrowserLogin;
            }
            // The popup path applies only when the user has not suppressed the info dialog. If the
            // popup was already shown since idle, sign-in opens directly instead of showing it a
            // second time.
            if (StateMachineData.GuiLevel == GuiLevel.PopupRequestIfEnabled &&
                !generalUserSettings.DoNotShowAgainElements.IsDeviceWarrantyLoginInfoSuppressed)
            {
                // Show info window if not already shown
                return StateMachineData.HasShownPopupWindowInfoSinceIdle
                    ? ExecutionState.BrowserLogin
                    : ExecutionState.PopupWindowInfo;
            }

            // Reached for any other GUI level, or when the popup is suppressed, so no sign-in UI
            // is started.
            return ExecutionState.Idle;
        }
    }
}
