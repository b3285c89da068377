/*
 * Reports what a state executor produced: the next state, where null ends the run, a delay after
 * which pending devices should be synchronized, and whether the GUI may need refreshing. Each
 * constructor sets at most one of the last two.
 */
using System;

namespace Client.Management.DeviceWarranty.Private.StateMachine;

internal struct StateResult
{
	public readonly ExecutionState? NextState;
	public readonly TimeSpan? ProposedDelayUntilSynchronizePending;
	public readonly bool GuiMightNeedUpdate;

	public StateResult(ExecutionState? nextState)
	{
		NextState = nextState;
		ProposedDelayUntilSynchronizePending = null;
		GuiMightNeedUpdate = false;
	}

	public StateResult(ExecutionState? nextState, bool guiMightNeedUpdate)
	{
		NextState = nextState;
		ProposedDelayUntilSynchronizePending = null;
		GuiMightNeedUpdate = guiMightNeedUpdate;
	}

	public StateResult(ExecutionState? nextState, TimeSpan? proposedDelayUntilSynchronizePending)
	{
		NextState = nextState;
		ProposedDelayUntilSynchronizePending = proposedDelayUntilSynchronizePending;
		GuiMightNeedUpdate = false;
	}
}
