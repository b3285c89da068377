/*
 * Runs the device warranty registration flow as a state machine on the WPF dispatcher of the
 * calling thread. A request starts a run at StartingAndGettingDeviceList. Each state's executor
 * returns the next state, and the chain continues through nested awaits until it ends in Idle.
 * Requests arriving while a run is active are merged into one pending request that starts when the
 * run returns to Idle. All executors share one StateMachineData, which Initiate resets at the
 * start of each run.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Threading;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Client.Application.Settings;
using Client.Management.DeviceWarranty.Private.ServerDeviceSynchronize;
using Client.Management.DeviceWarranty.Private.ServerOauth;
using Client.Management.DeviceWarranty.Private.StorageService;
using Client.Management.DeviceWarranty.Private.UI;

namespace Client.Management.DeviceWarranty.Private.StateMachine;

[SingleInstance]
internal class DeviceRegisterStateMachine : IDeviceRegisterStateMachine
{
	private readonly ITokenManager tokenManager;
	private readonly Dictionary<ExecutionState, StateExecutorBase> stateExecutors;
	private readonly StateMachineData stateMachineData;
	private ExecutionState currentState;
	/// <summary>
	/// Pending request merged from calls made while a run is active; both fields are set together
	/// and null means none is pending.
	/// </summary>
	private GuiLevel? guiLevelNextExecution;
	private DeviceSelectionPolicy? deviceSelectionNextExecution;

	public event EventHandler GuiInfoMightHaveChanged;

	public DeviceRegisterStateMachine(IStorageService storageService, ILoginInfoDialogService loginInfoDialogService,
		ITokenManager tokenManager, IDeviceSynchronizeClient deviceRegisterClient,
		IGeneralUserSettings generalUserSettings, INetworkErrorPopup networkErrorPopupService)
	{
		this.tokenManager = tokenManager;
		currentState = ExecutionState.Idle;
		guiLevelNextExecution = null;
		deviceSelectionNextExecution = null;

		stateMachineData = new StateMachineData();
		// NOTE: This dictionary shall not contain an entry for 'Idle', that state is handled separately in this code
		stateExecutors = new Dictionary<ExecutionState, StateExecutorBase>
		{
			{
				ExecutionState.StartingAndGettingDeviceList,
				new StateExecutorStartingAndGettingDeviceList(stateMachineData, storageService, tokenManager,
					generalUserSettings)
			},
			{
				ExecutionState.PopupWindowInfo,
				new StateExecutorPopupWindowInfo(stateMachineData, loginInfoDialogService)
			},
			{ ExecutionState.BrowserLogin, new StateExecutorBrowserLogin(stateMachineData, tokenManager) },
			{
				ExecutionState.FetchTokensUsingAuthorizationKey,
				new StateExecutorFetchTokensUsingAuthorizationKey(stateMachineData, tokenManager,
					networkErrorPopupService)
			},
			{
				ExecutionState.RefreshTokensUsingRefreshKey,
				new StateExecutorRefreshTokensUsingRefreshKey(stateMachineData, tokenManager, generalUserSettings,
					networkErrorPopupService)
			},
			{
				ExecutionState.SynchronizeDevices,
				new StateExecutorSynchronizeDevices(stateMachineData, storageService, tokenManager,
					deviceRegisterClient, generalUserSettings, networkErrorPopupService)
			},
			{ ExecutionState.ResetPending, new StateExecutorResetPending(stateMachineData, storageService) },
		};
	}

	/// <summary>
	/// While a run is active, only the merged pending request is updated, except that
	/// ForceLoginIfNeeded cancels the run and retries after 500 ms. Cancel clears the pending
	/// fields, so the retry carries only this call's values, not those merged earlier.
	/// </summary>
	public void InitiateRequest(GuiLevel guiLevel, DeviceSelectionPolicy deviceSelection)
	{
		// Require the most aggressive GUI level
		if (guiLevelNextExecution is null || guiLevelNextExecution < guiLevel)
		{
			// The < comparison uses the enums' underlying values, so their declaration order
			// decides which request wins.
			guiLevelNextExecution = guiLevel;
		}

		// Require the most ambitious device selection
		if (deviceSelectionNextExecution is null || deviceSelectionNextExecution < deviceSelection)
		{
			deviceSelectionNextExecution = deviceSelection;
		}

		if (currentState == ExecutionState.Idle)
		{
			// Value is safe here because both fields were just set above; they are cleared so the
			// run does not start again on return to Idle.
			stateMachineData.Initiate(guiLevelNextExecution.Value, deviceSelectionNextExecution.Value);
			guiLevelNextExecution = null;
			deviceSelectionNextExecution = null;
			currentState = ExecutionState.StartingAndGettingDeviceList;
#pragma warning disable Telvonex1004 // The operator and is not eager therefore will not execute ExecuteNextStateAsync
			// The run starts on a later dispatcher turn, so this method returns before any state
			// executes.
			Dispatcher.CurrentDispatcher.InvokeAsync(() => ExecuteNextStateAsync(currentState));
#pragma warning restore Telvonex1004
		}
		else if (guiLevel == GuiLevel.ForceLoginIfNeeded)
		{
			Cancel();
			InitiateRequestWithDelay(guiLevel, deviceSelection, TimeSpan.FromMilliseconds(500));
		}
	}

	/// <summary>
	/// Returns at once; the delay runs on the dispatcher and then calls InitiateRequest, which
	/// merges or starts like any other request.
	/// </summary>
	public void InitiateRequestWithDelay(GuiLevel guiLevel, DeviceSelectionPolicy deviceSelection, TimeSpan delay)
	{
#pragma warning disable Telvonex1004 // The operator and is not eager therefore will not execute ExecuteNextStateAsync
		Dispatcher.CurrentDispatcher.InvokeAsync(() =>
			WaitThenInitiateRequestAsync(guiLevel, deviceSelection, delay));
#pragma warning restore Telvonex1004
	}

	public async Task DropTokenAsync()
	{
		Cancel();
		await tokenManager.ClearStoredTokensAsync();
		// Set before the dispatcher runs the ResetPending executor, so a request arriving in
		// between is queued instead of starting a new run.
		currentState = ExecutionState.ResetPending;
#pragma warning disable Telvonex1004 // The operator and is not eager therefore will not execute ExecuteNextStateAsync
		await Dispatcher.CurrentDispatcher.InvokeAsync(() => ExecuteNextStateAsync(currentState));
#pragma warning restore Telvonex1004
	}

	/// <summary>
	/// Signals the active executor and sets Idle at once without waiting for it to stop; the
	/// executor's own continuation then sees a changed state and leaves it alone.
	/// </summary>
	public void Cancel()
	{
		guiLevelNextExecution = null;
		deviceSelectionNextExecution = null;
		if (currentState == ExecutionState.Idle)
		{
			// Already idle
			return;
		}

		if (!stateExecutors.ContainsKey(currentState))
		{
			Log.Error("Illegal state machine");
			guiLevelNextExecution = null;
			deviceSelectionNextExecution = null;
			currentState = ExecutionState.Idle;
		}
		else
		{
			stateExecutors[currentState].Cancel();
			currentState = ExecutionState.Idle;
		}
	}

	private async Task WaitThenInitiateRequestAsync(GuiLevel guiLevel, DeviceSelectionPolicy deviceSelection,
		TimeSpan delay)
	{
		await Task.Delay(delay);
		InitiateRequest(guiLevel, deviceSelection);
	}

	/// <summary>
	/// On Idle, a pending request starts the next run here; otherwise the state's executor runs
	/// and, through ExecuteCurrentStateFunctionAsync, calls back here with the following state.
	/// </summary>
	private async Task ExecuteNextStateAsync(ExecutionState nextState)
	{
		currentState = nextState;
		if (nextState == ExecutionState.Idle)
		{
			if (guiLevelNextExecution is not null && deviceSelectionNextExecution is not null)
			{
				stateMachineData.Initiate(guiLevelNextExecution.Value, deviceSelectionNextExecution.Value);
				guiLevelNextExecution = null;
				deviceSelectionNextExecution = null;
				await ExecuteNextStateAsync(ExecutionState.StartingAndGettingDeviceList);
			}
		}
		else
		{
			await ExecuteCurrentStateFunctionAsync();
		}
	}

	/// <summary>
	/// Moves to the next state only on a new, non-null state; null or a state returning itself ends
	/// the run and returns to Idle.
	/// </summary>
	private async Task ExecuteCurrentStateFunctionAsync()
	{
		ExecutionState? nextState = null;
		// Recorded so that after the await the code can tell whether Cancel or DropTokenAsync
		// changed currentState meanwhile.
		ExecutionState executedState = currentState;
		if (!stateExecutors.ContainsKey(currentState))
		{
			Log.Error("Illegal state machine");
			guiLevelNextExecution = null;
			deviceSelectionNextExecution = null;
			currentState = ExecutionState.Idle;
			return;
		}

		try
		{
			StateResult result = await stateExecutors[currentState].TryExecuteAsync();
			if (result.NextState is null)
			{
				Log.Warn("Unsuccessful or canceled execution in state {0}", currentState);
			}
			else if (result.NextState == currentState)
			{
				Log.Error("State {0} returned its own state as next state", currentState);
			}
			else
			{
				nextState = result.NextState;
			}

			if (result.GuiMightNeedUpdate)
			{
				GuiInfoMightHaveChanged?.Invoke(this, EventArgs.Empty);
			}

			if (result.ProposedDelayUntilSynchronizePending != null)
			{
				// Schedules a NoGui, PendingOnly request; if a run is still active when the delay
				// ends, it merges into the pending request.
				InitiateRequestWithDelay(GuiLevel.NoGui, DeviceSelectionPolicy.PendingOnly,
					result.ProposedDelayUntilSynchronizePending.Value);
			}
		}
		catch (Exception e) when (e.IsNotFatal())
		{
			// An exception is treated like a null next state: the run ends in Idle unless the
			// state was changed meanwhile.
			Log.Error("Exception {0} in state {1}", e, currentState);
		}

		if (nextState != null)
		{
			await ExecuteNextStateAsync(nextState.Value);
		}
		else if (currentState == executedState)
		{
			await ExecuteNextStateAsync(ExecutionState.Idle);
		}
	}
}
