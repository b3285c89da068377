namespace Client.Configuration.Application.Settings.DialogConfiguration
{
    /// <summary>
    /// Starting widths of the list columns of the dialogs and views (WPF device-independent units), registered with
    /// their dialog settings; the user's own widths are kept over them. Every column starts at the common width.
    /// </summary>
    public static class DefaultColumnWidths
    {
        private const double CommonWidth = 150;

        public static readonly double ActionName = CommonWidth;

        public static readonly double AddCameraResult = CommonWidth;

        public static readonly double Hotkey = CommonWidth;

        public static readonly double ActionRule = CommonWidth;

        public static readonly double AggregatedLogsDescription = CommonWidth;

        public static readonly double AlarmLogHelpIcon = CommonWidth;

        public static readonly double AlarmLogProcedure = CommonWidth;

        public static readonly double AlarmLogRecording = CommonWidth;

        public static readonly double Audio = CommonWidth;

        public static readonly double AudioSourceInputOutput = CommonWidth;

        public static readonly double AudioSourceMacAddress = CommonWidth;

        public static readonly double AudioSourceModel = CommonWidth;

        public static readonly double AudioSourceName = CommonWidth;

        public static readonly double BundledVersion = CommonWidth;

        public static readonly double ButtonBoundToView = CommonWidth;

        public static readonly double ButtonLabel = CommonWidth;

        public static readonly double Buttons = CommonWidth;

        public static readonly double CameraNameAndArrangeLink = CommonWidth;

        public static readonly double CameraAccessPrivilege = CommonWidth;

        public static readonly double CameraAudioListenPrivilege = CommonWidth;

        public static readonly double CameraAudioSpeakPrivilege = CommonWidth;

        public static readonly double CameraManualRecordingPrivilege = CommonWidth;

        public static readonly double CameraMechanicalPtzPrivilege = CommonWidth;

        public static readonly double CameraName = CommonWidth;

        public static readonly double CamerasInDevice = CommonWidth;

        public static readonly double CameraPtzPriorityPrivilege = CommonWidth;

        public static readonly double CameraVideoPrivilege = CommonWidth;

        public static readonly double Category = CommonWidth;

        public static readonly double CertificateInUse = CommonWidth;

        public static readonly double CertificateIssuedBy = CommonWidth;

        public static readonly double CertificateIssuedTo = CommonWidth;

        public static readonly double CertificateValidTo = CommonWidth;

        public static readonly double Channel = CommonWidth;

        public static readonly double ComponentName = CommonWidth;

        public static readonly double ComponentPublisher = CommonWidth;

        public static readonly double ComponentStatus = CommonWidth;

        public static readonly double ComponentVersion = CommonWidth;

        public static readonly double ComputerName = CommonWidth;

        public static readonly double Continuous = CommonWidth;

        public static readonly double ContinuousProfile = CommonWidth;

        public static readonly double Country = CommonWidth;

        public static readonly double DataSearchServer = CommonWidth;

        public static readonly double DataSearchSource = CommonWidth;

        public static readonly double DataSearchTime = CommonWidth;

        public static readonly double DateAndTime = CommonWidth;

        public static readonly double DateAndTimeOnTwoLines = CommonWidth;

        public static readonly double DecoderAccessPrivilege = CommonWidth;

        public static readonly double DecoderName = CommonWidth;

        public static readonly double DeviceAddress = CommonWidth;

        public static readonly double DeviceAddressWithIcon = CommonWidth;

        public static readonly double DeviceAddressWithPort = CommonWidth;

        public static readonly double DeviceCount = CommonWidth;

        public static readonly double DeviceDhcp = CommonWidth;

        public static readonly double DeviceDot1XStatus = CommonWidth;

        public static readonly double DeviceFirmware = CommonWidth;

        public static readonly double DeviceHostName = CommonWidth;

        public static readonly double DeviceHttpsStatus = CommonWidth;

        public static readonly double DeviceMacAddress = CommonWidth;

        public static readonly double DeviceManuallyTrusted = CommonWidth;

        public static readonly double DeviceManufacturer = CommonWidth;

        public static readonly double DeviceModel = CommonWidth;

        public static readonly double DeviceName = CommonWidth;

        public static readonly double DevicePort = CommonWidth;

        public static readonly double DeviceSerialNumberWithIcon = CommonWidth;

        public static readonly double DeviceStatus = CommonWidth;

        public static readonly double DeviceSyncAlarms = CommonWidth;

        public static readonly double DeviceTags = CommonWidth;

        public static readonly double DeviceUpnpFriendlyName = CommonWidth;

        public static readonly double DeviceUtcTime = CommonWidth;

        public static readonly double Disabled = CommonWidth;

        public static readonly double Disk = CommonWidth;

        public static readonly double DomainAndUserNames = CommonWidth;

        public static readonly double DomainName = CommonWidth;

        public static readonly double DownloadEdgeStorage = CommonWidth;

        public static readonly double Duration = CommonWidth;

        public static readonly double EventCategoryAccessPrivilege = CommonWidth;

        public static readonly double EventCategoryAllPrivilege = CommonWidth;

        public static readonly double EventCategoryAssignPrivilege = CommonWidth;

        public static readonly double EventCategoryColor = CommonWidth;

        public static readonly double EventCategoryInUse = CommonWidth;

        public static readonly double EventCategoryName = CommonWidth;

        public static readonly double EventCategoryPrivilegeName = CommonWidth;

        public static readonly double EventCategoryRetentionTime = CommonWidth;

        public static readonly double EventCategoryUnassignPrivilege = CommonWidth;

        public static readonly double EventDescription = CommonWidth;

        public static readonly double EventSender = CommonWidth;

        public static readonly double EventTitle = CommonWidth;

        public static readonly double EventType = CommonWidth;

        public static readonly double ExportNotes = CommonWidth;

        public static readonly double Failover = CommonWidth;

        public static readonly double Fallback = CommonWidth;

        public static readonly double FirmwareDeviceModel = CommonWidth;

        public static readonly double FirmwareUpgradeType = CommonWidth;

        public static readonly double IOPortAccessPrivilege = CommonWidth;

        public static readonly double IOPortActiveState = CommonWidth;

        public static readonly double IOPortIcon = CommonWidth;

        public static readonly double IOPortIdentifier = CommonWidth;

        public static readonly double IOPortInactiveState = CommonWidth;

        public static readonly double IOPortName = CommonWidth;

        public static readonly double IOPortNumber = CommonWidth;

        public static readonly double IOPortReadPrivilege = CommonWidth;

        public static readonly double IOPortState = CommonWidth;

        public static readonly double IOPortTypeWithIcon = CommonWidth;

        public static readonly double IOPortWritePrivilege = CommonWidth;

        public static readonly double IdentityDetails = CommonWidth;

        public static readonly double IdentityName = CommonWidth;

        public static readonly double IdentityTypeIcon = CommonWidth;

        public static readonly double ImageHealthBlocked = CommonWidth;

        public static readonly double ImageHealthBlurry = CommonWidth;

        public static readonly double ImageHealthRedirected = CommonWidth;

        public static readonly double ImageHealthUnderexposed = CommonWidth;

        public static readonly double InstallationProgress = CommonWidth;

        public static readonly double InstallationStatus = CommonWidth;

        public static readonly double InstallationStep = CommonWidth;

        public static readonly double IsAudioEnabled = CommonWidth;

        public static readonly double IsTimeSynchronizationEnabled = CommonWidth;

        public static readonly double IsVideoRedacted = CommonWidth;

        public static readonly double JobMessage = CommonWidth;

        public static readonly double JobName = CommonWidth;

        public static readonly double JobOwner = CommonWidth;

        public static readonly double JobProgress = CommonWidth;

        public static readonly double JogShuttleBinding = CommonWidth;

        public static readonly double JoystickBinding = CommonWidth;

        public static readonly double KeyboardBinding = CommonWidth;

        public static readonly double KeypadBinding = CommonWidth;

        public static readonly double LicenseDeviceName = CommonWidth;

        public static readonly double LicenseKey = CommonWidth;

        public static readonly double LicensePlate = CommonWidth;

        public static readonly double LicenseStatus = CommonWidth;

        public static readonly double Licenses = CommonWidth;

        public static readonly double Location = CommonWidth;

        public static readonly double Manual = CommonWidth;

        public static readonly double ManualProfile = CommonWidth;

        public static readonly double MobileNotification = CommonWidth;

        public static readonly double MotionDetection = CommonWidth;

        public static readonly double MotionDetectionType = CommonWidth;

        public static readonly double MotionProfile = CommonWidth;

        public static readonly double NtpSource = CommonWidth;

        public static readonly double ObjectDetection = CommonWidth;

        public static readonly double ObjectDetectionProfile = CommonWidth;

        public static readonly double OldestRecording = CommonWidth;

        public static readonly double ParameterName = CommonWidth;

        public static readonly double ParameterValue = CommonWidth;

        public static readonly double PluginName = CommonWidth;

        public static readonly double PluginStatus = CommonWidth;

        public static readonly double PluginVerified = CommonWidth;

        public static readonly double PluginVersion = CommonWidth;

        public static readonly double PrimaryNtp = CommonWidth;

        public static readonly double PtzControl = CommonWidth;

        public static readonly double PtzType = CommonWidth;

        public static readonly double Quality = CommonWidth;

        public static readonly double QualityHigh = CommonWidth;

        public static readonly double QualityLow = CommonWidth;

        public static readonly double QualityMedium = CommonWidth;

        public static readonly double RaiseAlarm = CommonWidth;

        public static readonly double Recordings = CommonWidth;

        public static readonly double RecordingsLimit = CommonWidth;

        public static readonly double ReplaceDeviceAdded = CommonWidth;

        public static readonly double ReplaceDeviceAddress = CommonWidth;

        public static readonly double ReplaceDeviceFrom = CommonWidth;

        public static readonly double ReplaceDeviceName = CommonWidth;

        public static readonly double ReplaceDeviceTo = CommonWidth;

        public static readonly double Required = CommonWidth;

        public static readonly double RestorePointDescription = CommonWidth;

        public static readonly double RetentionTime = CommonWidth;

        public static readonly double RoleName = CommonWidth;

        public static readonly double ScheduleInUse = CommonWidth;

        public static readonly double ScheduleName = CommonWidth;

        public static readonly double ScheduleOverrides = CommonWidth;

        public static readonly double ScheduleTimeSlotType = CommonWidth;

        public static readonly double ScheduleUsedBy = CommonWidth;

        public static readonly double SecondaryNtp = CommonWidth;

        public static readonly double ServerAction = CommonWidth;

        public static readonly double ServerAddress = CommonWidth;

        public static readonly double ServerIsPrimaryServer = CommonWidth;

        public static readonly double ServerListDialogServerAddress = CommonWidth;

        public static readonly double ServerListDialogServerName = CommonWidth;

        public static readonly double ServerName = CommonWidth;

        public static readonly double ServerStatusCode = CommonWidth;

        public static readonly double ServerTimeOffset = CommonWidth;

        public static readonly double ShowOverlay = CommonWidth;

        public static readonly double SmtpServerName = CommonWidth;

        public static readonly double Source = CommonWidth;

        public static readonly double Status = CommonWidth;

        public static readonly double Synced = CommonWidth;

        public static readonly double TaskName = CommonWidth;

        public static readonly double TaskOwner = CommonWidth;

        public static readonly double TaskProgress = CommonWidth;

        public static readonly double TaskResultAddress = CommonWidth;

        public static readonly double TaskResultDescription = CommonWidth;

        public static readonly double TaskResultItem = CommonWidth;

        public static readonly double TaskResultMacAddress = CommonWidth;

        public static readonly double TaskResultStatus = CommonWidth;

        public static readonly double TaskStatus = CommonWidth;

        public static readonly double TimeStamp = CommonWidth;

        public static readonly double TimeToNextSync = CommonWidth;

        public static readonly double UpgradeToFirmware = CommonWidth;

        public static readonly double UsedStorage = CommonWidth;

        public static readonly double UserName = CommonWidth;

        public static readonly double ViewName = CommonWidth;
    }
}
