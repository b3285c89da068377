/*
 * Starts a log search on the server for a time range under a caller-supplied session Guid, on a
 * background task. The task keeps no result. CancelLogSearchTask takes the same kind of Guid for
 * the facade's CancelSearch.
 */
using System;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Common.Logging;

namespace Client.Logs.WorkspaceLog.Private.Communication
{
    public class LogSearchTask : AsyncTask
    {
        private readonly DateTime startTime;
        private readonly DateTime endTime;
        private readonly Guid sessionId;

        internal LogSearchTask(IRemoteServer remoteServer, DateTime startTime, DateTime endTime, Guid sessionId)
            : base(remoteServer)
        {
            this.startTime = startTime;
            this.endTime = endTime;
            this.sessionId = sessionId;
        }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (IServiceHelper<ILogFacade> service = RemoteServer.GetFacade<ILogFacade>())
            {
                // Start and end are forwarded unchanged; nothing here checks that the start
                // precedes the end, or what DateTime kind they carry.
                service.Service.StartSearch(startTime, endTime, sessionId);

                // The search is already started by this point, so a pending cancel only changes
                // the reported flag.
                if (IsCancelPending == false)
                {
                    return new AsyncTaskCompletedEventArgs(null, false, this);
                }
                return new AsyncTaskCompletedEventArgs(null, true, this);
            }
        }
    }
}
