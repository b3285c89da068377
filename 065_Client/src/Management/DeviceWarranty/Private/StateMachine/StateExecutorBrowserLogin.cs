/*
 * Runs the interactive browser sign-in step. It asks the token manager for an authorization code
 * and moves on to fetching tokens only when the result is Ok and no cancel arrived. The
 * cancellation source exists only during one TryExecuteAsync call, so Cancel has an effect only
 * while the sign-in is being awaited.
 */
using Client.Management.DeviceWarranty.Private.ServerOauth;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Client.Management.DeviceWarranty.Private.StateMachine
{
    internal class StateExecutorBrowserLogin : StateExecutorBase
    {
        private readonly ITokenManager tokenManager;
        private CancellationTokenSource cancellationTokenSource;

        public StateExecutorBrowserLogin(StateMachineData stateMachineData,
                                         ITokenManager tokenManager)
            : base(stateMachineData)
        {
            this.tokenManager = tokenManager;
            cancellationTokenSource = null;
        }

        public override async Task<StateResult> TryExecuteAsync()
        {
            ExecutionState? nextState = null;
            bool oauthError = false;
            // Captured before the browser takes focus, so the same application window can be
            // brought back afterwards; it is null when no window is active.
            Window windowToGetFocusWhenReady = System.Windows.Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.IsActive);
            try
            {
                cancellationTokenSource = new CancellationTokenSource();
                Oauth.OauthResult oauthResult = await tokenManager.TryLoginToFetchAuthenticationCodeAsync(cancellationTokenSource.Token);

                if (!cancellationTokenSource.Token.IsCancellationRequested)
                {
                    // Move window to foreground even in OperationResult.Canceled
                    windowToGetFocusWhenReady?.Activate();
                }

                if (oauthResult == Oauth.OauthResult.Ok && !cancellationTokenSource.Token.IsCancellationRequested)
                {
                    nextState = ExecutionState.FetchTokensUsingAuthorizationKey;
                }

                // Set whether or not a cancel arrived; only OtherFailure counts as an error, and
                // any other result leaves it false.
                oauthError = oauthResult == Oauth.OauthResult.OtherFailure;
            }
            finally
            {
                cancellationTokenSource?.Dispose();
                cancellationTokenSource = null;
            }

            // Set on every path that returns, including failure and cancel; the refresh and
            // synchronize executors read it so they do not start the browser again before idle.
            StateMachineData.HasShownBrowserLoginSinceIdle = true;
            return new StateResult(nextState, oauthError);
        }

        public override void Cancel()
        {
            cancellationTokenSource?.Cancel();
        }
    }
}
