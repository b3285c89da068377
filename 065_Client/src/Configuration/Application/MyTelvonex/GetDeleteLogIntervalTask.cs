/*
 * Fetches the log deletion interval from the server through the log facade, on the task's worker,
 * and exposes it in DeleteLogInterval.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Common.Logging;

namespace Client.Configuration.Application.MyTelvonex
{
    public class GetDeleteLogIntervalTask : AsyncTask
    {
        internal GetDeleteLogIntervalTask(IRemoteServer remoteServer) : base(remoteServer)
        {
        }

        public DeleteLogIntervalDto DeleteLogInterval { get; private set; }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (var remoteHelper = RemoteServer.GetFacade<ILogFacade>())
            {
                PostProgress(0);
                DeleteLogInterval = remoteHelper.Service.GetDeleteLogInterval();

                // Cancellation is checked only after the server call, so DeleteLogInterval is
                // already assigned even when the task reports itself cancelled. The using block
                // disposes the facade on both return paths.
                if (IsCancelPending)
                {
                    return new AsyncTaskCompletedEventArgs(null, true, this);
                }
            }

            return new AsyncTaskCompletedEventArgs(null, false, this);
        }
    }
}
