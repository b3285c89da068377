namespace WindowsClientApi.Common.LongRunning
{
	using Telvonex.Remoting.Wcf.Verifier;
	using WindowsClientApi.Common;
	using WindowsClientApi.Common.LongRunning;
	using WindowsClientApi.Common.ServerManagement;
	using System;
	using System.CodeDom.Compiler;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.ServiceModel;
	using System.Threading.Tasks;

	/// <summary>
	/// This is the shared job surface. Feature contracts start root jobs, and this contract lists
	/// them, cancels them and accepts results from client-side placeholder jobs.
	/// </summary>
	[ServiceContract()]
	[Acm]
	public interface ILongRunningFacade
	{
		/// <summary>
		/// Takes a lazy sequence that is enumerated when the request is serialized. A sequence that
		/// throws while being enumerated fails the whole call before any job is cancelled.
		/// </summary>
		Task CancelJobsAsync(IEnumerable<GuidDto> jobHandles, System.Threading.CancellationToken ct);
		/// <summary>
		/// Passing KnownJobType.All (0) lists every category. Any other value restricts the list to
		/// that one root job type.
		/// </summary>
		Task<IList<ServerJobDto>> ListRootJobsAsync(ServerIdDto serverId, KnownJobType category, System.Threading.CancellationToken ct);
		/// <summary>
		/// The three ReportClient methods must use the handle of a job started as
		/// ClientPlaceholderJob on the same server. Progress is a raw Int32, and this contract does
		/// not bound its range.
		/// </summary>
		Task ReportClientProgressAsync(ServerIdDto serverId, Guid clientJobHandle, Int32 progress, System.Threading.CancellationToken ct);
		/// <summary>
		/// Carries no error detail, only the fact that the client-side part failed.
		/// </summary>
		Task ReportClientErrorAsync(ServerIdDto serverId, Guid clientJobHandle, System.Threading.CancellationToken ct);
		/// <summary>
		/// Only ClientPlaceholderResultDto is accepted as the result type here.
		/// </summary>
		Task ReportClientFinishedAsync(ServerIdDto serverId, Guid clientJobHandle, ClientPlaceholderResultDto result, System.Threading.CancellationToken ct);
		/// <summary>
		/// The caller supplies the Guid, so it must be unique per job. Reusing a handle would make
		/// later progress and cancel calls ambiguous.
		/// </summary>
		Task StartRootJobAsync(ServerIdDto serverId, Guid jobHandle, System.Threading.CancellationToken ct);
	}

	/// <summary>
	/// Values 0 to 29 line up one to one with the same names in DetailedChildJobResult, except 22
	/// and 23. Here those mean RestoreDevice, while in DetailedChildJobResult they mean
	/// FactoryReset. Converting by number therefore mislabels those two values.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	public enum JobResultCode
	{
		[System.Runtime.Serialization.EnumMemberAttribute()]
		ImportFirmwareFinishedSuccessfully = 0,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ImportUnrecognizedFirmwareFileError = 1,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ImportJobCouldNotAccessFirmwareFileInClient = 2,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportFirmwareFinishedSuccessfully = 3,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportFirmwareServerError = 4,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportFirmwareClientFileAccessError = 5,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		DownloadFirmwareFinishedSuccessfully = 6,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		DownloadFirmwareError = 7,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RestartDeviceError = 8,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RestartDeviceFinishedSuccessfully = 9,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		UpgradeDeviceError = 10,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		UpgradeDeviceImportError = 11,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		UpgradeDeviceDownloadError = 12,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		UpgradeDeviceFinishedSuccessfully = 13,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AssignIPError = 14,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AssignIPFinishedSuccessfully = 15,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetDevicePasswordError = 16,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetDevicePasswordFinishedSuccessfully = 17,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetDateTimeError = 18,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetDateTimeFinishedSuccessfully = 19,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ServerReportError = 20,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ServerReportFinishedSuccessfully = 21,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RestoreDeviceError = 22,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RestoreDeviceFinishedSuccessfully = 23,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetDeviceUserError = 24,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetDeviceUserFinishedSuccessfully = 25,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetDeviceUserPasswordError = 26,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetDeviceUserPasswordFinishedSuccessfully = 27,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RemoveDeviceUserError = 28,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RemoveDeviceUserFinishedSuccessfully = 29,
	}

	/// <summary>
	/// Summary outcome. It carries the same three members and values as SimpleChildJobResult, so
	/// the two convert by number without loss.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	public enum JobResultStatus
	{
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Ok = 0,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Failed = 1,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Canceled = 2,
	}

	/// <summary>
	/// Start is 0, so a status field missing from the message deserializes as Start. Finished,
	/// FinishedWithError, FinishedDuringReconnect and Canceled are the end states. The others are
	/// transitional or describe the connection.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	public enum JobStatusDto
	{
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Start = 0,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Finished = 1,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		FinishedWithError = 2,

		/// <summary>
		/// Marks a job that ended while the client was reconnecting, so its final progress events
		/// may not have been seen.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		FinishedDuringReconnect = 3,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Canceled = 4,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Progress = 5,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		StartPending = 6,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CancelPending = 7,

		/// <summary>
		/// Describes the client's link to the server, not the job. The job may still be running on
		/// the server.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		NoContactWithServer = 8,
		/// <summary>
		/// The job's state is not known (yet); counted as running.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Unknown = 9,
	}

	/// <summary>
	/// All (0) is a filter value used by ListRootJobsAsync, not a real job type. It is also what an
	/// unset field deserializes to.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	public enum KnownJobType
	{
		[System.Runtime.Serialization.EnumMemberAttribute()]
		All = 0,

		/// <summary>
		/// Marks jobs whose work runs in the client, which reports back through the ReportClient
		/// methods.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		ClientPlaceholderJob = 1,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		GenerateServerReportRootJob = 2,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AssignIPRootJob = 3,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetDateTimeSettingsRootJob = 4,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportFirmwareRootJob = 5,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		UpgradeRootJob = 6,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RestartRootJob = 7,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetDeviceUserPasswordRootJob = 8,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		FactoryResetRootJob = 9,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AddDeviceUserRootJob = 10,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RemoveDeviceUserRootJob = 11,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapInstallRootJob = 12,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		DeviceConfigurationRootJob = 13,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CreateCertificateRootJob = 14,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CreateRestorePointRootJob = 15,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ReplaceDeviceRootJob = 16,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		NightlyRestorePointRootJob = 17,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RestoreDevicesRootJob = 18,
	}

	[System.Runtime.Serialization.DataContractAttribute()]
	public enum SimpleChildJobResult
	{
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Ok = 0,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Failed = 1,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Canceled = 2,
	}

	/// <summary>
	/// The numbers are not in declaration order, because new members were added with the next free
	/// number beside related entries. Every value from 0 to 80 is taken, so the next addition must
	/// use 81. A duplicate number would make two names serialize from the same value.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	public enum DetailedChildJobResult
	{
		[System.Runtime.Serialization.EnumMemberAttribute()]
		ImportFirmwareFinishedSuccessfully = 0,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ImportUnrecognizedFirmwareFileError = 1,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ImportJobCouldNotAccessFirmwareFileInClient = 2,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportFirmwareFinishedSuccessfully = 3,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportFirmwareServerError = 4,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportFirmwareClientFileAccessError = 5,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		DownloadFirmwareFinishedSuccessfully = 6,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		DownloadFirmwareError = 7,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RestartDeviceError = 8,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RestartDeviceFinishedSuccessfully = 9,

		/// <summary>
		/// 61 and 62 sit outside the 8/9 restart pair, so ranges like 8 to 9 do not cover every
		/// restart result.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		RestartDeviceInvalidCredentialsError = 61,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RestartDeviceCommunicationError = 62,

		/// <summary>
		/// Upgrade results are spread over 10 to 13 and 78 to 80. Any check for "all upgrade codes"
		/// must include both ranges.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		UpgradeDeviceError = 10,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		UpgradeDeviceInvalidCredentialsError = 78,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		UpgradeDeviceCommunicationError = 79,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		UpgradeDeviceFileReadError = 80,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		UpgradeDeviceImportError = 11,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		UpgradeDeviceDownloadError = 12,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		UpgradeDeviceFinishedSuccessfully = 13,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AssignIPError = 14,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AssignIPFinishedSuccessfully = 15,

		/// <summary>
		/// 49 follows the device configuration block by number, although it belongs to assign IP.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		AssignIPRediscoveryFailed = 49,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetDevicePasswordError = 16,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetDevicePasswordFinishedSuccessfully = 17,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetDateTimeError = 18,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetDateTimeFinishedSuccessfully = 19,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ServerReportError = 20,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ServerReportFinishedSuccessfully = 21,

		/// <summary>
		/// 22 and 23 here are FactoryReset, while in JobResultCode the same numbers are
		/// RestoreDevice.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		FactoryResetError = 22,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		FactoryResetFinishedSuccessfully = 23,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		FactoryResetInvalidCredentialsError = 63,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		FactoryResetCommunicationError = 64,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetDeviceUserError = 24,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetDeviceUserFinishedSuccessfully = 25,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetDeviceUserPasswordError = 26,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetDeviceUserPasswordFinishedSuccessfully = 27,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RemoveDeviceUserError = 28,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RemoveDeviceUserFinishedSuccessfully = 29,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapInstallUploadFilesError = 30,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapInstallCorruptAppFileError = 31,

		/// <summary>
		/// 53 is an install error placed among 30 to 36, so the install codes are not a contiguous
		/// range.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapInstallPackageNotValidError = 53,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapInstallDeviceCommunicationError = 32,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapInstallDeviceInvalidCredentialsError = 33,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapInstallStartError = 34,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapInstallAnotherAppRunningError = 35,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapInstallDeviceError = 36,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapLicenseKeyUploadInvalidKeyError = 37,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapLicenseKeyUploadAppIdNotMatchingError = 38,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapLicenseKeyUploadAppVersionNotInSpanError = 39,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapLicenseKeyUploadBadAppConfigError = 40,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapLicenseKeyUploadIncorrectSerialNoError = 41,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapLicenseKeyUploadError = 42,

		/// <summary>
		/// 43 is the only success value among the ACAP codes. Every other Acap member from 30 to
		/// 42, and 53, is a failure.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapInstallFinishedSuccessfully = 43,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		DeviceConfigurationCommunicationError = 44,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		DeviceConfigurationInvalidCredentialsError = 45,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		DeviceConfigurationDeviceError = 46,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		DeviceConfigurationItemError = 47,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		DeviceConfigurationFinishedSuccessfully = 48,

		/// <summary>
		/// Failures (51 and 77) and the success (52) are interleaved, so they cannot be told apart
		/// by range.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		CertificateUpdateFailed = 51,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CertificateUpdateSuccess = 52,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CertificateUpdatePasswordFailed = 77,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CreateRestorePointsCommunicationError = 54,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CreateRestorePointsInvalidCredentialsError = 55,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CreateRestorePointsDeviceError = 70,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CreateRestorePointsFinishedSuccessfully = 56,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ReplaceDeviceCommunicationError = 57,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ReplaceDeviceInvalidCredentialsError = 58,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ReplaceError = 59,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ReplaceDeviceFinishedSuccessfully = 60,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ReplaceDeviceRestorePointItemError = 65,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		NightlyRestorePointsCommunicationError = 66,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		NightlyRestorePointsInvalidCredentialsError = 67,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		NightlyRestorePointsDeviceError = 71,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		NightlyRestorePointsFinishedSuccessfully = 68,

		/// <summary>
		/// 69 is a non-failure result that is distinct from 68, so it must not be treated as an
		/// error.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		NightlyRestorePointsNoChanges = 69,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RestoreDevicesCommunicationError = 75,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RestoreDevicesInvalidCredentialsError = 76,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RestoreError = 72,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RestoreDevicesFinishedSuccessfully = 73,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RestoreDevicesRestorePointItemError = 74,

		/// <summary>
		/// 50 is shared by every job type for cancellation, so it is not tied to any one job
		/// family.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		JobCanceled = 50,
	}
}
