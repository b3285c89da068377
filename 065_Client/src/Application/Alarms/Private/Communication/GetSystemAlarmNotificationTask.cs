/*
 * Reads the system alarm notification setting from the server through the alarm facade, as a
 * background task. The value read is stored in SystemAlarm, where the caller picks it up after
 * completion. Completion reports cancelled only when a cancel became pending during the read. Any
 * exception from the facade propagates from the worker.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Common.AlarmHandling;

namespace Client.Application.Alarms.Private.Communication
{
    public class GetSystemAlarmNotificationTask : AsyncTask
    {
        #region Private Fields

        private SystemAlarmNotificationDto systemAlarm;

        #endregion

        #region Constructor

        internal GetSystemAlarmNotificationTask(IRemoteServer remoteServer) : base(remoteServer)
        {
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Null until the worker has run; afterwards it holds whatever the facade returned.
        /// </summary>
        public SystemAlarmNotificationDto SystemAlarm
        {
            get { return systemAlarm; }
            set { systemAlarm = value; }
        }

        #endregion

        #region Protected methods

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (var facadeHelper = RemoteServer.GetFacade<IAlarmFacade>())
            {
                PostProgress(0);
                // Stored before the cancel check, so it is filled even when the result says
                // cancelled.
                SystemAlarm = facadeHelper.Service.SystemAlarmNotification;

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
