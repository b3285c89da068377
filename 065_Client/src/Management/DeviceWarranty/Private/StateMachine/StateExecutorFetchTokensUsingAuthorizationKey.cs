/*
 * Executes the step that exchanges an authorization key for tokens and picks the next state from
 * the outcome. Success leads to SynchronizeDevices when devices are waiting, otherwise to Idle;
 * any other outcome ends the run with no next state.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Client.Management.DeviceWarranty.Oauth;
using Client.Management.DeviceWarranty.Private.ServerOauth;
using Client.Management.DeviceWarranty.Private.UI;

namespace Client.Management.DeviceWarranty.Private.StateMachine;

internal class StateExecutorFetchTokensUsingAuthorizationKey : StateExecutorBase
{
	private readonly ITokenManager tokenManager;
	private readonly INetworkErrorPopup networkErrorPopup;

	/// <summary>
	/// Exists only while a fetch is running, so Cancel at any other time does nothing.
	/// </summary>
	private CancellationTokenSource cancellationTokenSource;

	public StateExecutorFetchTokensUsingAuthorizationKey(StateMachineData stateMachineData, ITokenManager tokenManager,
		INetworkErrorPopup networkErrorPopup) : base(stateMachineData)
	{
		this.tokenManager = tokenManager;
		this.networkErrorPopup = networkErrorPopup;
		cancellationTokenSource = null;
	}

	public override async Task<StateResult> TryExecuteAsync()
	{
		ExecutionState? nextState = null;
		try
		{
			cancellationTokenSource = new CancellationTokenSource();
			OauthResult result = await tokenManager.TryFetchTokensWithAuthorizationKeyAsync(cancellationTokenSource.Token);
			// A cancelled run discards the outcome, leaving no next state and showing no dialog.
			if (!cancellationTokenSource.Token.IsCancellationRequested)
			{
				switch (result)
				{
					case OauthResult.Success:
						nextState = StateMachineData.DevicesToSynchronize?.Count > 0 
							? ExecutionState.SynchronizeDevices 
							: ExecutionState.Idle;
						break;
					case OauthResult.OtherFailure:
						networkErrorPopup.ShowDialogSignInFailure();
						break;
				}
			}
		}
		finally
		{
			cancellationTokenSource?.Dispose();
			cancellationTokenSource = null;
		}

		// Set even on failure or cancellation; an exception from the fetch skips it.
		StateMachineData.HasRefreshedTokensSinceIdle = true;
		return new StateResult(nextState, guiMightNeedUpdate: true);
	}

	public override void Cancel()
	{
		cancellationTokenSource?.Cancel();
	}
}
