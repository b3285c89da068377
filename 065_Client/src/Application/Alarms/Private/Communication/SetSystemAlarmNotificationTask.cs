/*
 * Writes a system alarm notification setting to the server through the alarm facade, as a
 * background task. The setting passed to the constructor is assigned to the facade's
 * SystemAlarmNotification property, and the write always happens. Only the cancel flag in the
 * completion result depends on whether a cancel became pending meanwhile.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Common.AlarmHandling;

namespace Client.Application.Alarms.Private.Communication
{
    public class SetSystemAlarmNotificationTask : AsyncTask
    {
        #region Private Fields

        private readonly SystemAlarmNotificationDto systemAlarm;

        #endregion

        #region Constructor

        internal SetSystemAlarmNotificationTask(IRemoteServer remoteServer, SystemAlarmNotificationDto systemAlarm) : base(remoteServer)
        {
            this.systemAlarm = systemAlarm;
        }

        #endregion

        #region Protected methods

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (var facadeHelper = RemoteServer.GetFacade<IAlarmFacade>())
            {
                PostProgress(0);
                // Setting this facade property sends the value to the server; nothing is returned.
                facadeHelper.Service.SystemAlarmNotification = systemAlarm;

                if (!IsCancelPending)
                {
                    return new AsyncTaskCompletedEventArgs(null, false, this);
                }
            }
            return new AsyncTaskCompletedEventArgs(null, true, this);
        }

        #endregion
    }
}
