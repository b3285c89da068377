namespace WindowsClientApi.Common.AlarmHandling
{
	using System.Runtime.Serialization;

	/// <summary>
	/// Members carry no explicit values, so only adding members at the end keeps the numbers
	/// stable; the names travel on the wire.
	/// </summary>
	[DataContract]
	public enum AlarmKey
	{
		/// <summary>
		/// "Name"
		/// </summary>
		[EnumMember]
		Name,

		/// <summary>
		/// "IOPortName"
		/// </summary>
		[EnumMember]
		IOPortName,

		/// <summary>
		/// "DiskPath"
		/// </summary>
		[EnumMember]
		DiskPath,

		/// <summary>
		/// "MailRecipient"
		/// </summary>
		[EnumMember]
		MailRecipient,

		/// <summary>
		/// "RuleName"
		/// </summary>
		[EnumMember]
		RuleName,

		/// <summary>
		/// "Action"
		/// </summary>
		[EnumMember]
		Action,

		/// <summary>
		/// "Trigger"
		/// </summary>
		[EnumMember]
		Trigger,

		/// <summary>
		/// "RecordingExportDirectory"
		/// </summary>
		[EnumMember]
		RecordingExportDirectory,

		/// <summary>
		/// "DeviceAddress"
		/// </summary>
		[EnumMember]
		DeviceAddress,

		/// <summary>
		/// "Database"
		/// </summary>
		[EnumMember]
		Database,

		/// <summary>
		/// "DeviceSerialNumber"
		/// </summary>
		[EnumMember]
		DeviceSerialNumber,
		[EnumMember]
		CameraId,
		[EnumMember]
		ExceptionMessage,
		[EnumMember]
		ExtendedMessage,
		[EnumMember]
		FaultMessage,
		[EnumMember]
		Message,
		[EnumMember]
		StorageMessage,
		[EnumMember]
		UdiString,
		[EnumMember]
		WindowsFirewall,

		// Named by the client's callers (the other generation of this enum):
		[EnumMember]
		ActionName,

		[EnumMember]
		CameraName,

		[EnumMember]
		CameraNames,

		[EnumMember]
		DeviceId,

		[EnumMember]
		DeviceName,

		[EnumMember]
		DeviceType,

		[EnumMember]
		DiskId,

		[EnumMember]
		DrivePath,

		[EnumMember]
		ErrorMessage,

		[EnumMember]
		ExportPath,

		[EnumMember]
		MailSender,

		[EnumMember]
		MotionDetectionRuleName,

		[EnumMember]
		SaveLocations,

		[EnumMember]
		SensorNumber,

		[EnumMember]
		SmtpServer,

		[EnumMember]
		SqlLatency,

		[EnumMember]
		SqlRate,

		[EnumMember]
		TriggerName,
	}
}
