/*
 * Sends a delete-log interval to the server as a background task: the worker opens a log facade
 * from the remote server, posts zero progress, then pushes the value captured at construction.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Common.Logging;

namespace Client.Configuration.Application.MyTelvonex.Private
{
    public class SetDeleteLogIntervalTask : AsyncTask
    {
        private readonly DeleteLogIntervalDto deleteLogInterval;

        internal SetDeleteLogIntervalTask(IRemoteServer remoteServer, DeleteLogIntervalDto deleteLogInterval)
            : base(remoteServer)
        {
            this.deleteLogInterval = deleteLogInterval;
        }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (IServiceHelper<ILogFacade> facade = RemoteServer.GetFacade<ILogFacade>())
            {
                PostProgress(0);
                facade.Service.SetDeleteLogInterval(deleteLogInterval);
                // The server call is not interrupted. The cancel check runs only after it returns,
                // so the server may already hold the new value when the result flag is true. In
                // both cases the using block disposes the facade before the method returns.
                if (!IsCancelPending)
                    return new AsyncTaskCompletedEventArgs(null, false, this);
            }
            return new AsyncTaskCompletedEventArgs(null, true, this);
        }
    }
}
