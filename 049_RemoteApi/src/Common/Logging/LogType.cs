/*
 * Defines the LogType enumeration, a numbered catalogue of loggable events covering user and
 * configuration actions, device operations, recordings, exports, alarms, restore points, and door
 * and call events. Every member is given an explicit integer, so its meaning is fixed by that
 * number and not by its position in the list. The declaration order does not follow the numbers:
 * 99, 103, 100 appear near the middle, and 37 to 44 appear only after 245. Each member is marked
 * with EnumMember, and a code-analysis suppression records that the values are single events, not
 * bit flags.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.Logging
{
    /// <summary>
    /// VideoOs logging types, defining various actions and occurences.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Design",
        "CA1027: Mark enums with FlagsAttribute",
        Justification = "The enum values here are not flags so this does not apply to this rule.")]
    public enum LogType
    {
        /// <summary>
        /// UserLoggedOn is 0, so it is also default(LogType). An unset LogType field, or a zero
        /// converted to LogType, reads as a log-on rather than as "no type".
        /// </summary>
        [EnumMember] UserLoggedOn = 0,
        [EnumMember] UserLoggedOff = 1,
        [EnumMember] ScheduleCreated = 2,
        [EnumMember] ScheduleEdited = 3,
        [EnumMember] ScheduleDeleted = 4,
        [EnumMember] RuleCreated = 5,
        [EnumMember] RuleEdited = 6,
        [EnumMember] RuleDeleted = 7,
        /// <summary>
        /// Because LogType is not a flags enum, combining members with | gives a number that is
        /// either another member or no member at all. For example, CameraAdded (8) | CameraEdited
        /// (9) is 9, which reads back as plain CameraEdited, so each event must be logged as
        /// exactly one value.
        /// </summary>
        [EnumMember] CameraAdded = 8,
        [EnumMember] CameraEdited = 9,
        [EnumMember] CameraRemoved = 10,
        [EnumMember] ViewCreated = 11,
        [EnumMember] ViewEdited = 12,
        [EnumMember] ViewDeleted = 13,
        [EnumMember] UserAccessRightsEdited = 14,
        [EnumMember] IOPortAdded = 15,
        [EnumMember] IOPortEdited = 16,
        [EnumMember] IOPortRemoved = 17,
        [EnumMember] LiveStreamingStarted = 18,
        [EnumMember] LiveStreamingStopped = 19,
        [EnumMember] PlaybackStarted = 20,
        [EnumMember] PlaybackStopped = 21,
        [EnumMember] RecordingStorageSettingsEdited = 22,
        [EnumMember] SystemSettingsEdited = 23,
        [EnumMember] LicenseAdded = 24,
        [EnumMember] LiveViewSettingsEdited = 25,
        [EnumMember] UserAdded = 26,
        [EnumMember] UserRemoved = 27,
        [EnumMember] RecordingSearchPerformed = 28,
        [EnumMember] LogSearchPerformed = 29,
        [EnumMember] ManualRecordingStarted = 30,
        [EnumMember] ManualRecordingStopped = 31,
        [EnumMember] ContinuousRecordingEdited = 32,
        [EnumMember] MotionDetectionEdited = 33,
        [EnumMember] ManualRecordingEdited = 34,
        [EnumMember] OutputActivated = 35,
        [EnumMember] OutputInactivated = 36,
        /// <summary>
        /// The jump from OutputInactivated (36) to 45 is only a jump in declaration order. Values
        /// 37 to 44 are declared further down, starting with IOPortActive.
        /// </summary>
        [EnumMember] CameraMotionDetectionEdited = 45,
        [EnumMember] FailedLogOn = 46,
        /// <summary>
        /// Values 47 to 60 are also declared in the second block, from TriggerNotStarted through
        /// MotionWindowsNotFound. Likewise, 63 (DiskFull) and 71 (SystemEventTriggerOn) sit there,
        /// between the numbers used here.
        /// </summary>
        [EnumMember] LocalSecurityEnabled = 61,
        [EnumMember] LocalSecurityDisabled = 62,
        [EnumMember] MasterCredentialsEdited = 64,
        [EnumMember] ServerReportGenerated = 65,
        [EnumMember] ConfigurationSheetGenerated = 66,
        [EnumMember] SmtpServersEdited = 67,
        [EnumMember] PtzPresetAdded = 68,
        [EnumMember] PtzPresetRemoved = 69,
        [EnumMember] DeleteLogInterval = 70,
        [EnumMember] LicenseMode = 72,
        [EnumMember] LicensedModeOption = 73,
        [EnumMember] LicenseAddedGrace = 74,
        [EnumMember] LicenseGraceConversion = 75,
        [EnumMember] AlarmAcknowledged = 79,
        [EnumMember] SystemAlarmAcknowledged = 80,
        [EnumMember] BookmarkAdded = 84,
        [EnumMember] BookmarkEdited = 85,
        [EnumMember] BookmarkDeleted = 86,
        [EnumMember] FirmwareDownloading = 88,
        [EnumMember] FirmwareImporting = 89,
        [EnumMember] FirmwareDeleting = 90,
        [EnumMember] FirmwareExporting = 91,
        [EnumMember] TelvonexIdentityIsEdited = 92,

        /// <summary>
        /// These five members are declared in the order 99, 103, 100, 101, 102. Moving a line
        /// changes nothing, because conversions to and from int use only the assigned number.
        /// Changing a number, however, changes which member every existing value of that number
        /// maps back to.
        /// </summary>
        [EnumMember] UpgradeDeviceFirmwareWasStarted = 99,
        [EnumMember] RestartDeviceWasStarted = 103,
        /// <summary>
        /// Several operations have one member in this block and sibling members with their own
        /// numbers in the second block. For example, AssignDhcpWasStarted is 100, AssignDhcpStarted
        /// is 129 and AssignDhcpSuccess is 116, so code that filters or compares by value must pick
        /// the member for the exact stage it means.
        /// </summary>
        [EnumMember] AssignDhcpWasStarted = 100,
        [EnumMember] AssignStaticIPWasStarted = 101,
        [EnumMember] SetDateTimeWasStarted = 102,

        [EnumMember] DeletionLocked = 105,
        [EnumMember] DeletionUnlocked = 106,
        [EnumMember] DeviceSettingPassword = 107,

        [EnumMember] ImageSettingsChanged = 108,

        [EnumMember] DaysToKeepLogsChanged = 110,
        /// <summary>
        /// DeviceReloadWasStarted (125) is separate from DeviceReloadStarted (198),
        /// DeviceReloadFinished (126) and DeviceReloadFailed (199), all of which are declared in
        /// the second block.
        /// </summary>
        [EnumMember] DeviceReloadWasStarted = 125,

        [EnumMember] CancelingStartedTask = 135,
        [EnumMember] CancelingWaitingTask = 136,

        [EnumMember] UserDataEdited = 137,

        [EnumMember] ExternalRecordingStarted = 138,
        [EnumMember] ExternalRecordingStopped = 139,
        [EnumMember] ExternalRecordingEdited = 141,

        [EnumMember] DeviceAdded = 142,
        [EnumMember] DeviceEdited = 143,
        [EnumMember] DeviceRemoved = 144,

        [EnumMember] FactoryResetWasStarted = 145,
        
        [EnumMember] DeviceUserOperationStarted = 161,
        
        [EnumMember] AcapInstallationWasStarted = 167,

        [EnumMember] SetDeviceConfigurationWasStarted = 173,

        [EnumMember] DeviceUserSetStarted = 176,
        [EnumMember] RemoveDeviceUserStarted = 177,
        [EnumMember] DeviceUserSetPasswordStarted = 178,

        [EnumMember] ManualRecordingExportCompleted = 179,

        [EnumMember] SmartSearchPerformed = 189,

        [EnumMember] Snapshot = 193,
        [EnumMember] PlaybackChangedPosition = 194,
        [EnumMember] ExternalRecordingExportStarted = 195,
        [EnumMember] ExternalPlaybackStarted = 196,
        [EnumMember] ExternalLiveStreamingStarted = 197,

        [EnumMember] DeviceTagCreated = 200,
        [EnumMember] DeviceTagAddedDevice = 201,
        [EnumMember] DeviceTagRenamed = 202,
        [EnumMember] DeviceTagRemoved = 203,
        [EnumMember] DeviceTagRemovedDevice = 204,

        /// <summary>
        /// This group is again declared out of numeric order (229, then 216, then 208). The members
        /// between 217 and 228, such as CreateRestorePointsStarted and ReplaceDeviceStarted, are
        /// declared later.
        /// </summary>
        [EnumMember] CreateRestorePointsWasStarted = 229,
        [EnumMember] ReplaceDeviceWasStarted = 216,
        [EnumMember] CertificateUpdated = 208,

        /// <summary>
        /// The certificate numbers 212 and 214 are skipped here. They are declared near the end as
        /// CertificateCreationError and CertificateUpdateError.
        /// </summary>
        [EnumMember] CertificateRepairWasStarted = 209,
        [EnumMember] CertificateCreationFinished = 210,
        [EnumMember] CertificateCreationCanceled = 211,
        [EnumMember] CertificateUpdateCanceled = 213,

        [EnumMember] AutomaticRestorePointsEnabled = 238,
        [EnumMember] AutomaticRestorePointsDisabled = 239,
        [EnumMember] MaxNumberOfAutomaticRestorePointsChanged = 240,
        /// <summary>
        /// Values 241 to 244 belong to the RestoreDevices Started, Finished, Canceled and Error
        /// members in the second block. That is why the numbers go from 240 straight to 245 here.
        /// </summary>
        [EnumMember] RestoreDevicesWasStarted = 245,

        /// <summary>
        /// From this point the members, by their names, mostly record outcomes and states rather
        /// than user actions: Started, Finished, Failed or Canceled stages, and On/Off or Up/Down
        /// pairs. Their numbers fill the gaps left by the first block.
        /// </summary>
        [EnumMember] IOPortActive = 37,
        [EnumMember] IOPortInactive = 38,
        [EnumMember] MotionDetectionOn = 39,
        [EnumMember] MotionDetectionOff = 40,
        [EnumMember] CameraStatusDown = 41,
        [EnumMember] CameraStatusUp = 42,
        [EnumMember] RecordingStarted = 43,
        [EnumMember] RecordingStopped = 44,
        /// <summary>
        /// ServerStarted and ServerStopped are 58 and 59, yet they are declared before 47. Here
        /// too, only the explicit number matters.
        /// </summary>
        [EnumMember] ServerStarted = 58,
        [EnumMember] ServerStopped = 59,
        [EnumMember] TriggerNotStarted = 47,
        [EnumMember] ActionNotActivated = 48,
        [EnumMember] ActionNotStarted = 49,
        [EnumMember] RuleStoppedUnexpectedly = 50,
        [EnumMember] ActionNotStopped = 51,
        [EnumMember] TriggerNotStopped = 52,
        [EnumMember] ActionNotDeactivated = 53,
        [EnumMember] RecordingFailCameraAccess = 54,
        [EnumMember] RecordingFailure = 55,
        [EnumMember] DiskAccessDenied = 56,
        [EnumMember] DiskNotFound = 57,
        [EnumMember] MotionWindowsNotFound = 60,
        [EnumMember] DiskFull = 63,
        [EnumMember] SystemEventTriggerOn = 71,
        [EnumMember] SystemEventTriggerOff = 76,
        [EnumMember] IOResetActive = 77,
        [EnumMember] IOResetInactive = 78,
        [EnumMember] MailSent = 81,
        [EnumMember] MailRetry = 82,
        [EnumMember] MailNotSent = 83,
        [EnumMember] RuleNotExecutable = 87,
        [EnumMember] RecordingExportStarted = 93,
        [EnumMember] RecordingExportCompleted = 94,
        [EnumMember] RecordingExportFailed = 95,
        [EnumMember] RecordingExportConfigurationEdited = 96,
        [EnumMember] RecordingExportDiskSpaceShortage = 97,
        [EnumMember] IntrudingDiskData = 98,
        /// <summary>
        /// RecordingExportCompletedNoRecordings is 104, so it sits between AssignStaticIPWasStarted
        /// (101) and DeletionLocked (105) numerically, despite being listed with the export
        /// members.
        /// </summary>
        [EnumMember] RecordingExportCompletedNoRecordings = 104,
        [EnumMember] DiscoveredDeviceAddressChanged = 109,
        [EnumMember] DeviceEnteringMaintenanceMode = 111,
        [EnumMember] DeviceExitingMaintenanceMode = 112,
        [EnumMember] RestartDeviceFinished = 113,
        [EnumMember] SetDevicePasswordSuccess = 114,
        [EnumMember] UpgradeDeviceFirmwareSuccess = 115,
        [EnumMember] AssignDhcpSuccess = 116,
        [EnumMember] AssignStaticIPSuccess = 117,
        [EnumMember] SetDateTimeEventLog = 118,
        [EnumMember] SetDateTimeFailed = 119,
        [EnumMember] AssignIPFailed = 120,
        [EnumMember] UpgradeDeviceFirmwareFailed = 121,
        [EnumMember] SetDevicePasswordFailed = 122,
        [EnumMember] RestartDeviceError = 123,
        [EnumMember] DownloadedFirmware = 124,
        [EnumMember] DeviceReloadFinished = 126,
        [EnumMember] UpgradeDeviceFirmwareStarted = 127,
        [EnumMember] AssignStaticIPStarted = 128,
        [EnumMember] AssignDhcpStarted = 129,
        [EnumMember] DeviceAddressUpdated = 130,
        [EnumMember] SetDevicePasswordStarted = 131,
        [EnumMember] DeviceRestartStarted = 132,
        [EnumMember] DownloadFirmwareStarted = 133,
        [EnumMember] FirmwareListUpdated = 134,
        [EnumMember] RecordingExportAlreadyStarted = 140,
        [EnumMember] FactoryResetStarted = 146,
        [EnumMember] FactoryResetFailed = 147,
        [EnumMember] FactoryResetFinished = 148,
        [EnumMember] TamperingDetectedOn = 149,
        [EnumMember] TamperingDetectedOff = 150,
        [EnumMember] CrossLineDetectedOn = 151,
        [EnumMember] CrossLineDetectedOff = 152,
        [EnumMember] AuxDeviceStatusUp = 153,
        [EnumMember] AuxDeviceStatusDown = 154,
        [EnumMember] SetDeviceUserFinished = 155,
        [EnumMember] SetDeviceUserError = 156,
        [EnumMember] DeviceUserSetPasswordSuccess = 157,
        [EnumMember] DeviceUserSetPasswordFailed = 158,
        [EnumMember] RemoveDeviceUserSuccess = 159,
        [EnumMember] RemoveDeviceUserFailed = 160,
        [EnumMember] DeviceStatusUp = 162,
        [EnumMember] DeviceStatusDown = 163,
        [EnumMember] DeviceEventDetectedOn = 164,
        [EnumMember] DeviceEventDetectedOff = 165,
        [EnumMember] RecordingAudioFailure = 166,
        [EnumMember] AcapInstallationStarted = 168,
        [EnumMember] AcapInstallationFinished = 169,
        [EnumMember] AcapInstallationCanceled = 170,
        [EnumMember] AcapInstallationError = 171,
        [EnumMember] SetDeviceConfigurationSuccess = 172,
        [EnumMember] RetrieveDeviceConfiguration = 174,
        [EnumMember] DeviceUserSetPasswordCanceled = 175,
        /// <summary>
        /// Declared as 184, then 180 to 183. DeviceUserSetWasStarted (184) is a different value
        /// from DeviceUserSetStarted (176), which is declared in the first block.
        /// </summary>
        [EnumMember] DeviceUserSetWasStarted = 184,
        [EnumMember] RemoveDeviceUserWasStarted = 180,
        [EnumMember] DeviceUserSetPasswordWasStarted = 181,
        [EnumMember] SetDeviceUserCanceled = 182,
        [EnumMember] RemoveDeviceUserCanceled = 183,
        [EnumMember] ManualTriggerOn = 185,
        [EnumMember] ManualTriggerOff = 186,
        [EnumMember] ManualTriggerButtonToggled = 187,
        [EnumMember] ManualTriggerButtonToggledNonexistent = 188,
        [EnumMember] ManualButtonsUpdatedInMap = 190,
        [EnumMember] RecordingDirectoryInaccessible = 191,
        [EnumMember] RecordingDirectoryAccessible = 192,
        [EnumMember] DeviceReloadStarted = 198,
        [EnumMember] DeviceReloadFailed = 199,
        [EnumMember] SetDateTimeStarted = 205,
        [EnumMember] HttpRequestFailed = 206,
        [EnumMember] HttpRequestSucceeded = 207,
        [EnumMember] CreateRestorePointsStarted = 217,
        [EnumMember] CreateRestorePointsFinished = 218,
        [EnumMember] CreateRestorePointsCanceled = 219,
        [EnumMember] CreateRestorePointsError = 220,
        [EnumMember] ReplaceDeviceStarted = 221,
        [EnumMember] ReplaceDeviceFinished = 222,
        [EnumMember] ReplaceDeviceCanceled = 223,
        [EnumMember] ReplaceDeviceError = 224,
        [EnumMember] RestartDeviceStarted = 225,
        [EnumMember] RestartDeviceCanceled = 226,
        [EnumMember] SetDateTimeCanceled = 227,
        [EnumMember] FactoryResetCanceled = 228,
        /// <summary>
        /// These three fill 212, 214 and 215 after the 217 to 228 run. DatabaseTransactions (215)
        /// is the only value between CertificateUpdateError and ReplaceDeviceWasStarted (216).
        /// </summary>
        [EnumMember] CertificateCreationError = 212,
        [EnumMember] CertificateUpdateError = 214,
        [EnumMember] DatabaseTransactions = 215,
        [EnumMember] NightlyRestorePointStarted = 230,
        [EnumMember] NightlyRestorePointFinished = 231,
        [EnumMember] NightlyRestorePointNoChanges = 232,
        [EnumMember] NightlyRestorePointCanceled = 233,
        [EnumMember] NightlyRestorePointError = 234,
        [EnumMember] AutomaticRestorePointsRemoved = 235,
        [EnumMember] CameraRefreshed = 236,
        [EnumMember] CameraRefreshFailed = 237,
        [EnumMember] RestoreDevicesStarted = 241,
        [EnumMember] RestoreDevicesFinished = 242,
        [EnumMember] RestoreDevicesCanceled = 243,
        [EnumMember] RestoreDevicesError = 244,
        [EnumMember] UpgradeDeviceFirmwareCanceled = 246,
        [EnumMember] SetDeviceConfigurationStarted = 247,
        [EnumMember] SetDeviceConfigurationCanceled = 248,
        [EnumMember] SetDeviceConfigurationError = 249,
        [EnumMember] AssignIPCanceled = 250,
        [EnumMember] NoAutomaticRestorePointsRemoved = 251,
        [EnumMember] LockDoorRequest = 252,
        [EnumMember] UnlockDoorRequest = 253,
        [EnumMember] AccessDoorRequest = 254,
        [EnumMember] DoorEventDetectedOn = 255,
        [EnumMember] DoorEventDetectedOff = 256,
        [EnumMember] AccessPointInEventDetectedOn = 257,
        [EnumMember] AccessPointInEventDetectedOff = 258,
        [EnumMember] AccessPointOutEventDetectedOn = 259,
        [EnumMember] AccessPointOutEventDetectedOff = 260,
        [EnumMember] MediaProfilesEdited = 261,
        [EnumMember] AutomaticCheckForFirmwareEnabled = 262,
        [EnumMember] AutomaticCheckForFirmwareDisabled = 263,
        [EnumMember] CheckForFirmwareOnlineModeEnabled = 264,
        [EnumMember] CheckForFirmwareOnlineModeDisabled = 265,
        [EnumMember] FirmwareUpgradeExecutionOrderParallell = 266,
        [EnumMember] FirmwareUpgradeExecutionOrderSequence = 267,
        [EnumMember] FirmwareUpgradeExecutionCancelOnErrorEnabled = 268,
        [EnumMember] FirmwareUpgradeExecutionCancelOnErrorDisabled = 269,
        [EnumMember] SpeakStarted = 270,
        [EnumMember] SpeakStopped = 271,
        [EnumMember] CallAnswer = 272,
        [EnumMember] CallDecline = 273,
        /// <summary>
        /// CallEnd holds the largest value, 274. Numbers are assigned by hand and C# accepts two
        /// members with the same value, so a new member must take a number not already used
        /// anywhere in the list. Otherwise both names would read back as whichever one the runtime
        /// picks for that value.
        /// </summary>
        [EnumMember] CallEnd = 274
    }
}
