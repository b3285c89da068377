/*
 * Base for one state's executor: each shares the run's StateMachineData, returns a StateResult
 * from TryExecuteAsync, and can be cancelled.
 */
using System.Threading.Tasks;

namespace Client.Management.DeviceWarranty.Private.StateMachine;

internal abstract class StateExecutorBase
{
	protected StateMachineData StateMachineData { get; }
	public abstract Task<StateResult> TryExecuteAsync();
	public abstract void Cancel();

	protected StateExecutorBase(StateMachineData stateMachineData)
	{
		StateMachineData = stateMachineData;
	}
}
