/*
 * Acknowledges a list of alarms on the server through the alarm facade, as a background task. The
 * call is allowed two minutes before the facade times out. Exceptions from the call are not caught
 * here, and completion reports no error plus whether a cancel was pending.
 */
using System;
using System.Collections.Generic;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Common.AlarmHandling;

namespace Client.Application.Alarms.Private.Communication
{
    public class AcknowledgeAlarmsTask : AsyncTask
    {
        private readonly IList<int> alarmIds;

        internal AcknowledgeAlarmsTask(IRemoteServer remoteServer, IList<int> alarmIds) : base(remoteServer)
        {
            this.alarmIds = alarmIds;
        }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (IServiceHelper<IAlarmFacade> facadeHelper = RemoteServer.GetFacade<IAlarmFacade>())
            {
                facadeHelper.OperationTimeout = TimeSpan.FromMinutes(2);
                PostProgress(0);

                facadeHelper.Service.AcknowledgeAlarms(alarmIds);
            }
            // The acknowledgement has already been sent, so a pending cancel only sets the
            // cancelled flag in the result.
            return new AsyncTaskCompletedEventArgs(null, IsCancelPending, this);
        }
    }
}
