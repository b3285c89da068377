/*
 * Answers permission and state questions about alarm log items, and acknowledges alarms through
 * the alarm facade. Log access across all servers is read from the aggregated TotalPermissions of
 * the user permissions cache service. Per-server recording and log checks look up each alarm's
 * ServerId in the cache service, and a missing cache counts as no access. Acknowledgement runs
 * inside a progress dialog with telemetry, which starts the work without awaiting it.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Application.Alarms.Private.UI;
using Client.Common.Cache;
using Client.Common.Cache.Permission;
using Client.Common.Telemetering;
using Client.Configuration.Server.UserPermission;
using Client.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using WindowsClientApi.Common.AlarmHandling;

namespace Client.Application.Alarms.Private
{
    [SingleInstance]
    public class AlarmLogService : Alarms.IAlarmLogService
    {
        private readonly ICacheService cacheService;
        private readonly IAlarmFacade alarmFacade;
        private readonly IProgressService progressService;
        private readonly IUserPermissionsCacheService userPermissionsCacheService;

        public AlarmLogService(ICacheService cacheService, IAlarmFacade alarmFacade, IProgressService progressService, IUserPermissionsCacheService userPermissionsCacheService)
        {
            this.cacheService = cacheService;
            this.alarmFacade = alarmFacade;
            this.progressService = progressService;
            this.userPermissionsCacheService = userPermissionsCacheService;
        }

        /// <summary>
        /// Subscriptions are forwarded straight to TotalPermissionsChanged, so handlers fire
        /// whenever the aggregated permissions change and receive that service's sender and
        /// arguments.
        /// </summary>
        public event EventHandler CanAccessLogsOnAnyServerChanged
        {
            add => userPermissionsCacheService.TotalPermissionsChanged += value;
            remove => userPermissionsCacheService.TotalPermissionsChanged -= value;
        }

        public bool CanAccessLogsOnAnyServer()
        {
            return userPermissionsCacheService.TotalPermissions.CanAccessLogs;
        }

        public bool HasUnacknowledgedAlarms(IEnumerable<AlarmLogItemViewModel> alarms)
        {
            return alarms.Any(item => !item.IsAcknowledged);
        }

        public bool CanPlayRecordings(IEnumerable<AlarmLogItemViewModel> alarms)
        {
            // True only if some alarm both has recordings and comes from a server whose cache
            // grants recorded video access; an empty sequence gives false.
            return alarms.Any(alarm => alarm.HasRecordings && CanAccessRecordingsOnServer(alarm.Alarm.ServerId));
        }

        public bool CanAccessLogsOnServer(IEnumerable<AlarmLogItemViewModel> alarms)
        {
            return alarms.Any(alarm => CanAccessLogsOnServer(alarm.Alarm.ServerId));
        }

        public void AcknowledgeSelectedAlarms(IViewModelBase owner, IEnumerable<AlarmLogItemViewModel> alarmsToAcknowledge)
        {
            // Already acknowledged items are dropped, and ToList takes the snapshot now rather
            // than when the lambda runs later, so changes to the selection after this call do not
            // affect what is sent.
            List<AlarmDto> alarms = alarmsToAcknowledge.Where(viewModel => !viewModel.IsAcknowledged).Select(viewModel => viewModel.Alarm).ToList();
            // The returned task is discarded, so this method returns before acknowledgement
            // finishes and callers cannot await or observe its outcome.
            _ = progressService.ShowProgressWithTelemetryAsync(
               owner,
               async (model, ct) =>
               {
                   model.Title = Resources.AcknowledgeAlarms_Title;
                   model.Message = Resources.AcknowledgeAlarms_Description;

                   // Registered before the facade call so that any exception thrown by the
                   // acknowledgement is shown with this message in the progress model.
                   model.AddErrorMessage<Exception>(Resources.AcknowledgeAlarms_Failed);

                   await alarmFacade.AcknowledgeAlarmsAsync(alarms, ct);
                   return;
               },
               UserInteractionTelemetryResources.AcknowledgeSelectedAlarm
           ).CrashOnFaulted();
        }

        private bool CanAccessRecordingsOnServer(ServerId serverId)
        {
            // TryGetCache can yield null for a server without a cached permission set, and that
            // case returns false instead of throwing.
            IUserPermissionCache userPermissions = cacheService.TryGetCache<IUserPermissionCache>(serverId);
            return userPermissions != null && userPermissions.Permissions.CanAccessRecordedVideo;
        }

        private bool CanAccessLogsOnServer(ServerId serverId)
        {
            IUserPermissionCache userPermissions = cacheService.TryGetCache<IUserPermissionCache>(serverId);
            return userPermissions != null && userPermissions.Permissions.CanAccessLogs;
        }
    }
}
