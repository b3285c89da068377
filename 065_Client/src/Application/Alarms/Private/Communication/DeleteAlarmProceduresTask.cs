/*
 * Deletes alarm procedures by id on the server as a background task through the alarm facade. The
 * delete call always runs in full. Only the completion result changes with cancellation: it
 * reports cancelled when a cancel became pending before the call returned. Exceptions from the
 * facade are not caught here.
 */
using System.Collections.Generic;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Common.AlarmHandling;

namespace Client.Application.Alarms.Private.Communication
{
    public class DeleteAlarmProceduresTask : AsyncTask
    {
        private readonly IList<int> alarmProceduresToDelete;

        internal DeleteAlarmProceduresTask(IRemoteServer remoteServer, IList<int> alarmProceduresToDelete)
            : base(remoteServer)
        {
            this.alarmProceduresToDelete = alarmProceduresToDelete;
        }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (var facadeHelper = RemoteServer.GetFacade<IAlarmFacade>())
            {
                PostProgress(0);

                facadeHelper.Service.DeleteAlarmProcedures(alarmProceduresToDelete);

                // Checked after the delete, so a cancel cannot stop deletion that has already
                // happened.
                if (!IsCancelPending)
                {
                    return new AsyncTaskCompletedEventArgs(null, false, this);
                }
            }
            return new AsyncTaskCompletedEventArgs(null, true, this);
        }
    }
}
