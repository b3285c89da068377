/*
 * Keys that name the values inside a log entry, paired with strings in LogKeyValueDto. Because
 * this is a data contract enum, only members marked EnumMember can be serialized, and they travel
 * by name. Renaming a member therefore changes the wire format even if its integer stays the same.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.Logging
{
    [DataContract]
    [SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
    public enum LogKey
    {
        /// <summary>
        /// No explicit values are given, so the first member is 0 and each later one adds one;
        /// inserting a member shifts every integer after it.
        /// </summary>
        [EnumMember] CameraName,
        [EnumMember] Sid,
        [EnumMember] UserName,
        [EnumMember] ScheduleName,
        [EnumMember] RuleName,
        [EnumMember] ComputerName,
        [EnumMember] ViewName,
        [EnumMember] IOPortName,
        [EnumMember] DateTime,
        [EnumMember] Number,
        [EnumMember] DeviceAddress,
        [EnumMember] DeviceSerialNumber,
        [EnumMember] IOActiveName,
        [EnumMember] IOInactiveName,
        [EnumMember] ManagedUserName,
        [EnumMember] SearchIntervalStart,
        [EnumMember] SearchIntervalEnd,

        [EnumMember] WindowsUser,
        [EnumMember] TriggerType,
        [EnumMember] ActionType,
        [EnumMember] DiskPath,
        [EnumMember] Address,
        [EnumMember] PresetName,
        [EnumMember] SystemEvent,

        [EnumMember] LicenseModeName,
        [EnumMember] LicensedOption,
        [EnumMember] LicenseType,
        [EnumMember] AlarmTitle,
        [EnumMember] SystemAlarmType,
        [EnumMember] MailRecipient,
        [EnumMember] SmtpHost,
        [EnumMember] NextSmtpHost,
        [EnumMember] BookmarkName,
        [EnumMember] FirmwareVersion,
        [EnumMember] RecordingExportDirectory,
        [EnumMember] RecordingsCount,
        [EnumMember] StaticIPAddress,
        [EnumMember] RecordingStartTime,
        [EnumMember] RecordingStopTime,
        [EnumMember] DaysToKeepLogs,
        [EnumMember] DeviceNewAddress,
        [EnumMember] SequenceId,
        [EnumMember] ApplicationName,
        [EnumMember] ExportIntervalStart,
        [EnumMember] ExportIntervalEnd,
        [EnumMember] ButtonText,
        [EnumMember] ButtonState,
        [EnumMember] ButtonId,
        [EnumMember] MapId,
        [EnumMember] RecordingDirectoryPath,
        [EnumMember] DeviceUserName,
        [EnumMember] DeviceTagName,
        [EnumMember] DeviceTagOldName,
        [EnumMember] HttpActionResult,
        [EnumMember] ActionDescription,
        [EnumMember] DeviceCertificateHash,
        [EnumMember] DatabaseTransactions,
        [EnumMember] NewDeviceAddress,
        [EnumMember] NewDeviceSerialNumber,
        [EnumMember] DoorName,
        [EnumMember] AccessPointInName,
        /// <summary>
        /// New keys appended after this one keep the integers of all existing members unchanged;
        /// the trailing comma is allowed.
        /// </summary>
        [EnumMember] AccessPointOutName,
    }
}
