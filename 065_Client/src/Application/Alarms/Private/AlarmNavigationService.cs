/*
 * Turns a selection of alarm log entries into navigation to the configuration page that deals with
 * each alarm, and reports whether any page was opened. TryNavigateFromAlarms walks the selection
 * and hands each alarm to TryNavigateFromAlarm, which maps the alarm type to a ConfigureItemId and
 * calls the configuration page service with the alarm's server. Most types map to no page. The
 * recording quality and lost local storage types always navigate, and the management type
 * navigates only for one component name and a user allowed to manage that server. Any type not
 * listed in the mapping throws.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Client.Common.Cache;
using Client.Configuration.Server.UserPermission;
using Client.Configuration.Tab;
using Client.Logs.Data;
using System.Collections.Generic;
using WindowsClientApi.Common.AlarmHandling;

namespace Client.Application.Alarms.Private
{
    /// <summary>
    /// Holds no per-call state, only the two injected services, so the single registered instance
    /// keeps no memory of earlier selections.
    /// </summary>
    [SingleInstance]
    public class AlarmNavigationService : IAlarmNavigationService
    {
        /// <summary>
        /// Performs the actual page switch; this class only decides which page and which server.
        /// </summary>
        private readonly IConfigurationPageService configurationPageService;
        /// <summary>
        /// Source of the per-server user permission caches read by CanManageServer.
        /// </summary>
        private readonly ICacheService cacheService;

        public AlarmNavigationService(IConfigurationPageService configurationPageService, ICacheService cacheService)
        {
            this.configurationPageService = configurationPageService;
            this.cacheService = cacheService;
        }

        /// <summary>
        /// Returns true when at least one selected alarm led to navigation, and false for an empty
        /// list or when none maps to a page. For example, a selection of AlarmWarnQuality followed
        /// by DiskFull opens the recording method page for the first alarm's server, skips the
        /// second, and returns true.
        /// </summary>
        public bool TryNavigateFromAlarms(IList<AlarmLogModel> selectedAlarms)
        {
            bool hasNavigated = false;

            // The loop has no early exit, so every selected alarm is processed: two navigable
            // alarms cause two GoToConfigurationPage calls in list order, and an unmapped type
            // throws partway through, after any earlier navigation has already happened.
            foreach (AlarmLogModel selectedAlarm in selectedAlarms)
            {
                if (TryNavigateFromAlarm(selectedAlarm))
                {
                    hasNavigated = true;
                }
            }

            return hasNavigated;
        }

        /// <summary>
        /// Navigates for a single alarm as a side effect and returns whether it did; the caller
        /// only combines these results with a logical or.
        /// </summary>
        private bool TryNavigateFromAlarm(AlarmLogModel alarm)
        {
            // A value listed in no group reaches the default and throws, so a new AlarmType member
            // must be added to one of these groups before an alarm of that type can be selected
            // without an exception.
            switch (alarm.AlarmType)
            {
                // Every label from here down to the first return false has no navigation target;
                // alarms of these types are accepted without action and yield false.
                case AlarmType.CameraManagementSettings:
                case AlarmType.CameraManagementNetworkSettings:
                case AlarmType.CameraManagementUsers:
                case AlarmType.CameraManagementTimeAndInfo:
                case AlarmType.CameraManagementOsdSettings:
                case AlarmType.CameraManagementMotionDetection:
                case AlarmType.CameraManagementTimelapse:
                case AlarmType.CameraManagementTamperingSettings:
                case AlarmType.CameraManagementIo:
                case AlarmType.CameraManagementAudioSettings:
                case AlarmType.CameraManagementVapixUsage:
                case AlarmType.CameraManagementHttpsSettings:
                case AlarmType.CameraManagementDeviceEarlyRecording:
                case AlarmType.CameraManagementSpeakerSettings:
                case AlarmType.CameraManagementStreamProfile:
                case AlarmType.CameraManagementAudioDevice:
                case AlarmType.DeviceConnectionFailed:
                case AlarmType.ClearDevicesPassword:
                case AlarmType.UpdateDevicesPassword:
                case AlarmType.UpdateDevicesTime:
                case AlarmType.ReconfigureDevices:
                case AlarmType.DeviceDeviceSetting:
                case AlarmType.ImportHardware:
                case AlarmType.UpgradeFirmware:
                case AlarmType.DeviceGrandstreamReset:
                case AlarmType.RestoreCameraSettingsIndividual:
                case AlarmType.SiteSurveyFailed:
                case AlarmType.SssBandwidthConfiguration:
                case AlarmType.SssBandwidthTemperature:
                case AlarmType.SssBandwidthPowerSupply:
                case AlarmType.SssBandwidthNetwork:
                case AlarmType.SssBandwidthFirmware:
                case AlarmType.SssDetectionConfiguration:
                case AlarmType.SssDetectionFirmware:
                case AlarmType.SssDetectionServiceState:
                case AlarmType.CameraStatus:
                case AlarmType.FirmwareStatus:
                case AlarmType.RestoreCameraSettingsAll:
                case AlarmType.AlarmAdministrationReplaceRuleTriggerDevice:
                case AlarmType.AlarmAdministrationReplaceScheduleTrigger:
                case AlarmType.AlarmAdministrationReplaceCameraInRule:
                case AlarmType.AlarmAdministrationReplaceCameraInRecordingMethod:
                case AlarmType.AlarmAdministrationReplaceViewInRule:
                case AlarmType.AlarmAdministrationReplaceCameraInRuleConfiguration:
                case AlarmType.AlarmAdministrationReplaceViewInRuleConfiguration:
                case AlarmType.AlarmAdministrationRecordToDuringAlarmCamera:
                case AlarmType.AlarmAdministrationRecordToDuringAlarmCameraInConfiguration:
                case AlarmType.AlarmAdministrationFocusCameraInRuleConfiguration:
                case AlarmType.AlarmAdministrationDiagnosticRemoteServer:
                case AlarmType.AlarmAdministrationServerLatency:
                case AlarmType.AlarmAdministrationServerScheduling:
                case AlarmType.AlarmAdministrationServerLoad:
                case AlarmType.AlarmAdministrationClientLatency:
                case AlarmType.AlarmAdministrationReplaceImageRepository:
                case AlarmType.AlarmAdministrationReplaceHtmlPage:
                case AlarmType.AlarmAdministrationLogTamperingDetected:
                case AlarmType.AlarmAdministrationLogTamperingUnresolved:
                case AlarmType.AlarmAdministrationLogTamperingResolved:
                case AlarmType.AlarmAdministrationSetConfiguration:
                case AlarmType.AlarmAdministrationViewLogTamperingReport:
                case AlarmType.AlarmAdministrationReNewExportDevice:
                case AlarmType.UnregisteredTampering:
                case AlarmType.ServerCertificateExpired:
                case AlarmType.SmtpCertificateExpired:
                case AlarmType.DeviceCertificateExpired:
                case AlarmType.CPUUsageExceeded:
                case AlarmType.DPUUsageExceeded:
                case AlarmType.GPUUsageExceeded:
                case AlarmType.SSDLifeUsed:
                // Undefined and None are listed explicitly too, so alarms without a meaningful
                // type return false instead of reaching the throwing default.
                case AlarmType.Undefined:
                case AlarmType.RuleAlarm:
                case AlarmType.PredefinedMD:
                case AlarmType.CameraStatusDown:
                case AlarmType.DiskAccessDenied:
                case AlarmType.WindowsFirewallOn:
                case AlarmType.DiskFull:
                case AlarmType.MailNotSent:
                case AlarmType.ActionFailingRule:
                case AlarmType.TriggerFailingRule:
                case AlarmType.RuleNotExecutable:
                case AlarmType.IntrudingDiskData:
                case AlarmType.RecordingExportFailed:
                case AlarmType.RecordingExportDiskSpaceShortage:
                case AlarmType.FailoverDiskFull:
                case AlarmType.FailoverDiskAccessError:
                case AlarmType.AuxDeviceStatusDown:
                case AlarmType.DeviceStatusDown:
                case AlarmType.ServerStatusDown:
                case AlarmType.RecordingError:
                case AlarmType.RecordingAudioError:
                case AlarmType.StreamingFailureDueToInternalServerError:
                case AlarmType.DatabaseTransactions:
                case AlarmType.UnexpectedServerShutdown:
                case AlarmType.MediaProfilesMissing:
                case AlarmType.CameraTampering:
                case AlarmType.CameraTamperingExtended:
                case AlarmType.ConnectToFirewall:
                case AlarmType.DatabaseJobStatus:
                case AlarmType.DeviceStatus:
                case AlarmType.Fault:
                case AlarmType.Incompatible:
                case AlarmType.IncompatibleDevice:
                case AlarmType.IncompatibleFirmware:
                case AlarmType.LegacyRule:
                case AlarmType.LegacyRuleAlarm:
                case AlarmType.LicenseGuard:
                case AlarmType.LicenseSurveillanceGuard:
                case AlarmType.LiveViewStatus:
                case AlarmType.MaintenanceWarning:
                case AlarmType.Manual:
                case AlarmType.Message:
                case AlarmType.MotionDetection:
                case AlarmType.None:
                case AlarmType.ObjectDetection:
                case AlarmType.Rule:
                case AlarmType.ServerError:
                case AlarmType.Standard:
                case AlarmType.Storage:
                case AlarmType.StorageStatus:
                case AlarmType.SystemFault:
                case AlarmType.Tampering:
                case AlarmType.TelvonexStorageFault:
                case AlarmType.VmdWarning:
                case AlarmType.WatchRecording:
                case AlarmType.WatchedCameraRecording:
                case AlarmType.WindowsFirewall:
                case AlarmType.ActionError:
                case AlarmType.ActionFailingRuleLost:
                case AlarmType.BackupFromRetentionExpired:
                case AlarmType.BackupRestoreFileCorrupt:
                case AlarmType.CameraConnectionLost:
                case AlarmType.CertificateAuthorityExpired:
                case AlarmType.CertificateAuthoritySoonExpired:
                case AlarmType.CertificatesNeedAttention:
                case AlarmType.ConnectionToPAC1SlaveFailed:
                case AlarmType.ConnectionToPAC2SlaveFailed:
                case AlarmType.DatabaseBackupCorrupt:
                case AlarmType.DatabaseTransactionsHigh:
                case AlarmType.DeviceHardFailover:
                case AlarmType.DiskAccessDeniedLost:
                case AlarmType.DiskFullLost:
                case AlarmType.Dot1XCACertificateAboutToExpire:
                case AlarmType.Dot1XCACertificateExpired:
                case AlarmType.EncryptionCertificateChanged:
                case AlarmType.EncryptionCertificateTemporarilyReplaced:
                case AlarmType.ExportRecordingDiskSpaceShortage:
                case AlarmType.ExportRecordingFailed:
                case AlarmType.FailoverDiskAccessDeniedLost:
                case AlarmType.FailoverDiskLost:
                case AlarmType.FailoverStreamFailure:
                case AlarmType.ForeignDiskDataPresent:
                case AlarmType.IntrudingDiskDataLost:
                case AlarmType.LegacyRecordingsBackup:
                case AlarmType.LicensePlateMatch:
                case AlarmType.MediaProfileNotFound:
                case AlarmType.MissingCACertificatePassphrase:
                case AlarmType.MotionDetectionStatus:
                case AlarmType.NTPServiceDisabled:
                case AlarmType.NTPServiceFailure:
                case AlarmType.NTPServiceNotRunning:
                case AlarmType.NTPServiceStopped:
                case AlarmType.NTPServiceTerminated:
                case AlarmType.PACDiagnosticAlarm:
                // Members ending in _Description are separate enum values from their base names,
                // and each needs its own label here.
                case AlarmType.RecordingAudioError_Description:
                case AlarmType.RecordingAudioFailure:
                case AlarmType.RecordingCameraDown:
                case AlarmType.RecordingError_Description:
                case AlarmType.RecordingFailure:
                case AlarmType.RemoteAccessConnectionError:
                case AlarmType.RemoteAccessCredentialsMismatch:
                case AlarmType.SYSTEM_ERROR_DOT1X_CONFIGURATION_FAILED:
                case AlarmType.SYSTEM_ERROR_DOT1X_CONFIGURATION_STALE:
                case AlarmType.SYSTEM_ERROR_GENERAL_CERTIFICATE_MANAGEMENT_ERROR:
                case AlarmType.SYSTEM_ERROR_HTTPS_CONFIGURATION_FAILED:
                case AlarmType.SYSTEM_ERROR_HTTPS_CONFIGURATION_STALE:
                case AlarmType.ServerMailActionFailure:
                case AlarmType.StreamingAudioFailure:
                case AlarmType.StreamingFailureDueToInternalServerError_Description:
                case AlarmType.SystemBackupIsLegacy:
                case AlarmType.SystemBackupUpgradeCouldFail:
                case AlarmType.TriggerError:
                case AlarmType.TriggerFailingRuleLostDisabled:
                case AlarmType.TriggerFailingRuleLostNotDisabled:
                case AlarmType.UnexpectedServiceShutdown:
                case AlarmType.UserAlarm:
                case AlarmType.WindowsFirewallIsOn:
                    // Shared exit for the whole no-target group above.
                    return false;
                // Both quality alarms open the recording method configuration for the server that
                // raised the alarm, with no permission check in this class.
                case AlarmType.AlarmRecordingQuality:
                case AlarmType.AlarmWarnQuality:
                    configurationPageService.GoToConfigurationPage(ConfigureItemId.RecordingMethod, alarm.ServerId);
                    return true;
                // Lost local storage opens storage management for the alarm's server, again with
                // no permission check here.
                case AlarmType.AlarmLocalStorageLost:
                    configurationPageService.GoToConfigurationPage(ConfigureItemId.StorageManagement, alarm.ServerId);
                    return true;
                case AlarmType.AlarmMgmt:
                    // Navigates only when the component name matches the literal exactly, since
                    // string equality is ordinal and case-sensitive, and the user may manage the
                    // alarm's server; because of the && order, the permission cache is read only
                    // for a matching component.
                    if (alarm.ComponentName == "PribeVo Cloud Service" && CanManageServer(alarm.ServerId))
                    {
                        configurationPageService.GoToConfigurationPage(ConfigureItemId.CloudManagement, alarm.ServerId);
                        return true;
                    }
                    // A management alarm from another component, or from a server the user may not
                    // manage, leaves the switch and falls through to the final return false.
                    break;
                default:
                    // The exception built by Asserter.FailException names the unmapped AlarmType
                    // in its message, which points to this switch as the place to add the missing
                    // label.
                    throw Asserter.FailException($"Missing alarm to navigation action mapping. Add a navigation action for alarm {alarm.AlarmType}");
            }

            // Reached only through the break in the AlarmMgmt case.
            return false;
        }

        /// <summary>
        /// Reads CanManageSystem from the user permission cache of the given server.
        /// </summary>
        private bool CanManageServer(ServerId serverId)
        {
            // Unlike the TryGetCache lookups in AlarmLogService, this uses GetCache and reads
            // Permissions directly, so it assumes a cache exists for the alarm's server.
            IUserPermissionCache userPermissions = cacheService.GetCache<IUserPermissionCache>(serverId);
            return userPermissions.Permissions.CanManageSystem;
        }
    }
}
