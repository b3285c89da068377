using System.Collections.Generic;
using CA.Core.Properties;
using JetBrains.Annotations;
using LogTranslation.Private;
using WindowsClientApi.Common.AlarmHandling;
using WindowsClientApi.Common.Jobs;
using WindowsClientApi.Common.LogHandling.Dtos;
using WindowsClientApi.Services.RuleHandling.Triggers;

namespace LogTranslation
{
    /// <summary>
    /// The description groups the rest of LogTranslator calls. A group whose log types
    /// WindowsClientApi's DetailedLogType does not hold registers nothing.
    /// </summary>
    public partial class LogTranslator
    {
        private static IReadOnlyDictionary<AlarmType, LogValue> AddAlarmTypeDescriptions([NotNull] IEnumerable<ILogKeyTranslator> logKeyTranslators)
        {
            return AlarmTypeDescriptionsFactory.Create(logKeyTranslators);
        }

        /// <summary>
        /// JobType (WindowsClientApi) has no members yet, so no job type has a text.
        /// </summary>
        private static IReadOnlyDictionary<JobType, LogValue> AddJobTypes()
        {
            return new Dictionary<JobType, LogValue>();
        }

        private static void AddUserDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.LogonSuccsessful, new LogValue(Properties.Resources.Log_LogonSuccessful, LogKey.UserName, LogKey.ComputerName));
            descriptions.Add(DetailedLogType.LogoffSuccessful, new LogValue(Properties.Resources.Log_LogoffSuccessful, LogKey.UserName, LogKey.ComputerName));
        }

        private static void AddSetPasswordDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.PasswordChanged, new LogValue(Properties.Resources.Log_PasswordChanged, LogKey.ManagedUserName));
        }

        private static void AddRecordingStorageDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.RecordingManuallyStarted, new LogValue(Properties.Resources.Log_RecordingManuallyStarted, LogKey.CameraName));
            descriptions.Add(DetailedLogType.RecordingManuallyStopped, new LogValue(Properties.Resources.Log_RecordingManuallyStopped, LogKey.CameraName));
            descriptions.Add(DetailedLogType.UpdateExternalRecordingSettings, new LogValue(Properties.Resources.Log_UpdateExternalRecordingSettings, LogKey.CameraName));
        }

        /// <summary>
        /// Camera, playback, bookmark, export and settings entries. A stored system event or alarm
        /// type number is read through the system event and alarm type texts.
        /// </summary>
        private static void AddGeneralDescriptions(
            IDictionary<DetailedLogType, LogValue> descriptions,
            IReadOnlyDictionary<SystemEventTrigger, LogValue> systemEventDescriptions,
            IReadOnlyDictionary<AlarmType, LogValue> alarmTypeDescriptions)
        {
            var keyTranslations = new Dictionary<LogKey, GetKeyTranslationFunc>
            {
                { LogKey.SystemEvent, (keys, value) => GetSystemEventTriggerTranslation(systemEventDescriptions, keys, value, true) },
                { LogKey.SystemAlarmType, (keys, value) => GetAlarmTypeTranslation(alarmTypeDescriptions, keys, value) }
            };

            descriptions.Add(DetailedLogType.AddCamera, new LogValue(Properties.Resources.Log_AddCamera, LogKey.CameraName));
            descriptions.Add(DetailedLogType.DeleteCamera, new LogValue(Properties.Resources.Log_DeleteCamera, LogKey.CameraName));
            descriptions.Add(DetailedLogType.PlaybackStart, new LogValue(Properties.Resources.Log_PlaybackStart, LogKey.CameraName, LogKey.PlaybackUserName));
            descriptions.Add(DetailedLogType.PlayingBackCamera, new LogValue(Properties.Resources.Log_PlayingBackCamera, LogKey.CameraName, LogKey.PlaybackUserName));
            descriptions.Add(DetailedLogType.StopPlayingBackCamera, new LogValue(Properties.Resources.Log_StopPlayingBackCamera, LogKey.CameraName, LogKey.PlaybackUserName));
            descriptions.Add(DetailedLogType.StreamURIRequested, new LogValue(Properties.Resources.Log_StreamURIRequested, LogKey.CameraName, LogKey.RequestSource));
            descriptions.Add(DetailedLogType.UpdateStreamSettings, new LogValue(Properties.Resources.Log_UpdateStreamSettings, LogKey.CameraName));
            descriptions.Add(DetailedLogType.AddBookmark, new LogValue(Properties.Resources.Log_AddBookmark, LogKey.BookmarkName, LogKey.CameraName));
            descriptions.Add(DetailedLogType.DeleteBookmark, new LogValue(Properties.Resources.Log_DeleteBookmark, LogKey.BookmarkName, LogKey.CameraName));
            descriptions.Add(DetailedLogType.BookmarkRecordingLocked, new LogValue(Properties.Resources.Log_BookmarkRecordingLocked, LogKey.BookmarkName, LogKey.CameraName));
            descriptions.Add(DetailedLogType.BookmarkRecordingUnlocked, new LogValue(Properties.Resources.Log_BookmarkRecordingUnlocked, LogKey.BookmarkName, LogKey.CameraName));
            descriptions.Add(DetailedLogType.RecordingExport, new LogValue(Properties.Resources.Log_RecordingExport, LogKey.CameraName, LogKey.RecordingExportDirectory));
            descriptions.Add(DetailedLogType.ExportedRecording, new LogValue(Properties.Resources.Log_ExportedRecording, LogKey.CameraName, LogKey.RecordingExportDirectory));
            descriptions.Add(DetailedLogType.E400_DeviceWebTab_Opened, new LogValue(Properties.Resources.Opened_device_configuration_tab, LogKey.CameraName));
            descriptions.Add(DetailedLogType.E401_DeviceWebTab_Closed, new LogValue(Properties.Resources.Closed_device_configuration_tab, LogKey.CameraName));
            descriptions.Add(DetailedLogType.InventorySyncSettingEnabled, new LogValue(Properties.Resources.InventorySyncToggledOn));
            descriptions.Add(DetailedLogType.InventorySyncSettingDisabled, new LogValue(Properties.Resources.InventorySyncToggledOff));
            descriptions.Add(DetailedLogType.LicenseAutomaticLicensingEnabled, new LogValue(Properties.Resources.Log_LicenseAutomaticLicensingEnabled));
            descriptions.Add(DetailedLogType.LicenseAutomaticLicensingDisabled, new LogValue(Properties.Resources.Log_LicenseAutomaticLicensingDisabled));
        }

        /// <summary>
        /// A snapshot entry: the camera and what the user reported as the reason.
        /// </summary>
        private static string GetAuditInfoTranslation(IDictionary<LogKey, string> keys, object param)
        {
            return Properties.Resources.Log_SnapshotCreated.FormatUI(GetKeyValue(keys, LogKey.CameraName), GetKeyValue(keys, LogKey.ReportedInformation));
        }

        // DetailedLogType (WindowsClientApi) holds no log types of these groups; nothing to register.
        private static void AddAcapDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
        }

        private static void AddActionDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
        }

        private static void AddAssignIpDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
        }

        private static void AddExternalDataDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
        }

        private static void AddFirmwareDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
        }

        private static void AddMailDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
        }

        private static void AddReplaceDeviceDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
        }

        private static void AddEventUpdatedWithDetailsDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
        }

        private static void AddEventClearedCategoriesWithDetailsDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
        }
    }
}
