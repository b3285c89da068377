/*
 * Gives client code access to alarm operations on one remote server. It raises AlarmsChangedEvent
 * for alarm-change messages from the event messenger that carry this server's id, and hands out
 * task objects for alarm work. Each factory method builds a task bound to the RemoteServer
 * inherited from ServiceBase, so every task talks to the same server this service was built for.
 * The caller starts the returned task and reads its result properties after it completes. Messages
 * from other servers are dropped by the subscription filter, so each server's service only raises
 * events for its own alarms.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.RemoteAsync;
using Telvonex.ClientCommunication.Servers;
using ApiAlarmService = WindowsClientApi.Common.AlarmHandling.IAlarmFacade;
using ApiAlarmsChangedEventArgs = WindowsClientApi.Common.AlarmHandling.AlarmsChangedEventArgs;
using Client.Application.Alarms.Private.Communication;
using WindowsClientApi.Common.AlarmHandling;
using System.Collections.Generic;

namespace Client.Application.Alarms
{
    public class AlarmService : ServiceBase
    {
        private readonly IRemoteCaller<ApiAlarmService> remoteCaller;
        private readonly ServerId serverId;

        /// <summary>
        /// Starts with an empty handler, so it can be raised without a null check even when no one
        /// has subscribed.
        /// </summary>
        public event EventHandler<ApiAlarmsChangedEventArgs> AlarmsChangedEvent = (s, e) => { };

        public AlarmService(IRemoteServer remoteServer, IRemoteCaller<ApiAlarmService> remoteCaller, IEventMessenger eventMessenger)
            : base(remoteServer)
        {
            this.remoteCaller = remoteCaller;
            // Kept in a field so the subscription filter below can compare against it on every
            // message.
            serverId = remoteServer.ServerId;

            // The predicate lets only messages whose ServerId matches this server reach
            // OnAlarmsChangedEvent.
            eventMessenger.Subscribe<ApiAlarmsChangedEventArgs>(OnAlarmsChangedEvent, e => e.ServerId == serverId);
        }

        public GetSystemAlarmNotificationTask CreateGetSystemAlarmNotificationTask()
        {
            return new GetSystemAlarmNotificationTask(RemoteServer);
        }

        public SetSystemAlarmNotificationTask CreateSetSystemAlarmNotificationTask(SystemAlarmNotificationDto systemAlarmNotification)
        {
            return new SetSystemAlarmNotificationTask(RemoteServer, systemAlarmNotification);
        }

        public DownloadAlarmProcedureTask CreateDownloadAlarmProcedureTask(int alarmProcedureId)
        {
            return new DownloadAlarmProcedureTask(RemoteServer, alarmProcedureId);
        }

        public AcknowledgeAlarmsTask CreateGetAcknowledgeAlarmsTask(IList<int> alarmIds)
        {
            return new AcknowledgeAlarmsTask(RemoteServer, alarmIds);
        }

        public UploadAlarmProcedureTask CreateUploadAlarmProcedureTask(string fileName, string filePath)
        {
            return new UploadAlarmProcedureTask(RemoteServer, fileName, filePath);
        }

        public DeleteAlarmProceduresTask CreateDeleteAlarmProceduresTask(IList<int> alarmProceduresToDelete)
        {
            return new DeleteAlarmProceduresTask(RemoteServer, alarmProceduresToDelete);
        }

        /// <summary>
        /// Logs the server id and passes the incoming arguments unchanged to subscribers, with this
        /// service as sender.
        /// </summary>
        protected virtual void OnAlarmsChangedEvent(ApiAlarmsChangedEventArgs e)
        {
            Log.Debug("OnAlarmsChangedEvent - " + serverId);
            AlarmsChangedEvent(this, e);
        }
    }
}
