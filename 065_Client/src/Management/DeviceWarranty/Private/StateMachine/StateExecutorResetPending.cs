/*
 * Clears the pending-ready prediction on every stored warranty record, writes the list back and
 * then returns to Idle. The synchronize step routes here after any unsuccessful run that has not
 * chosen another state.
 */
using Telvonex.Core.Logging;
using Telvonex.Core.Logging.Private;
using Client.Management.DeviceWarranty.Private.Data;
using Client.Management.DeviceWarranty.Private.StorageService;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Management.DeviceWarranty.Private.StateMachine
{
    internal class StateExecutorResetPending : StateExecutorBase
    {
        private readonly IStorageService storageService;
        private CancellationTokenSource cancellationTokenSource;

        public StateExecutorResetPending(StateMachineData stateMachineData, IStorageService storageService)
            : base(stateMachineData)
        {
            this.storageService = storageService;
        }

        public override async Task<StateResult> TryExecuteAsync()
        {
            try
            {
                cancellationTokenSource = new CancellationTokenSource();

                await ResetPendingAndUpdateStorageAsync(cancellationTokenSource.Token);
            }
            finally
            {
                cancellationTokenSource?.Dispose();
                cancellationTokenSource = null;
            }

            // Idle is returned whether the storage read gave null, the write was cancelled or the
            // write completed.
            return new StateResult(ExecutionState.Idle);
        }

        public override void Cancel()
        {
            cancellationTokenSource?.Cancel();
        }

        private async Task ResetPendingAndUpdateStorageAsync(CancellationToken cancellationToken)
        {
            List<DeviceData> deviceDbList = storageService.TryGetDeviceWarrantyInfo();
            // A null read means no list could be obtained, so nothing is written.
            if (deviceDbList == null)
            {
                return;
            }

            try
            {
                foreach (DeviceData device in deviceDbList)
                {
                    device.WarrantyPendingReadyPrediction = null;
                }

                // Cancel reaches the write through this token; an OperationCanceledException from
                // it is logged below instead of propagating, so the caller still gets Idle.
                await storageService.UpdateAsync(deviceDbList, cancellationToken);
            }
            catch (OperationCanceledException)
            {
                Log.Info("Cancelled when setting no devices to pending");
            }
        }
    }
}
