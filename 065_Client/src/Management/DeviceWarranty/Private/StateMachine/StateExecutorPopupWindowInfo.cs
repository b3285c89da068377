using Client.Management.DeviceWarranty.Private.UI;
using System.Threading.Tasks;

namespace Client.Management.DeviceWarranty.Private.StateMachine
{
    /// <summary>
    /// Shows the info dialog; accepting leads to browser login, and declining leads to Idle.
    /// </summary>
    internal class StateExecutorPopupWindowInfo : StateExecutorBase
    {
        private readonly ILoginInfoDialogService loginInfoDialogService;

        public StateExecutorPopupWindowInfo(StateMachineData stateMachineData, ILoginInfoDialogService loginInfoDialogService)
            : base(stateMachineData)
        {
            this.loginInfoDialogService = loginInfoDialogService;
        }

        public override async Task<StateResult> TryExecuteAsync()
        {
            // Yields with the captured context so the modal dialog below runs back on the calling
            // thread.
            await Task.Delay(0).ConfigureAwait(true); // Enable possible return to calling thread if dialog call work on asynch thread
            bool isAccepted = loginInfoDialogService.ShowDialog();

            // Marked shown whatever the answer, so later decisions go straight to browser login
            // instead of showing the dialog again.
            StateMachineData.HasShownPopupWindowInfoSinceIdle = true;
            return new StateResult(isAccepted ? ExecutionState.BrowserLogin : ExecutionState.Idle);
        }

        public override void Cancel()
        {
            // There is nothing meaningful to cancel in this state
        }
    }
}
