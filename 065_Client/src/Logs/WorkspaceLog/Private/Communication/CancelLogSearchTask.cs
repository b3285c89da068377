/*
 * Tells the server's log facade to cancel the search identified by a Guid, on a background task.
 * It leaves IsCancelSupported at the base value and posts no progress. The id stays readable
 * through SessionId.
 */
using System;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Common.Logging;

namespace Client.Logs.WorkspaceLog.Private.Communication
{
    public class CancelLogSearchTask : AsyncTask
    {
        private readonly Guid sessionId;

        internal CancelLogSearchTask(IRemoteServer remoteServer, Guid sessionId) : base(remoteServer)
        {
            this.sessionId = sessionId;
        }

        public Guid SessionId { get { return sessionId; } }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (IServiceHelper<ILogFacade> service = RemoteServer.GetFacade<ILogFacade>())
            {
                // The cancel request is sent before IsCancelPending is checked, so it goes out
                // even when this task itself is being cancelled.
                service.Service.CancelSearch(sessionId);

                if (IsCancelPending == false)
                {
                    return new AsyncTaskCompletedEventArgs(null, false, this);
                }
                return new AsyncTaskCompletedEventArgs(null, true, this);
            }
        }
    }
}
