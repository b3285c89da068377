/*
 * Declares the service contract a client uses to manage long-running jobs on a server, together
 * with the enums that describe job kinds, states and outcomes. The client lists root jobs of a
 * chosen KnownJobType, starts a root job under a Guid handle it supplies, and cancels jobs by
 * handle. For jobs it tracks under its own client job handle, it reports progress, an error, or a
 * final ClientPlaceholderResultDto. JobStatusDto carries a job's state; JobResultStatus and
 * SimpleChildJobResult give coarse outcomes, and JobResultCode and DetailedChildJobResult give
 * specific ones. Every enum member carries EnumMember, so values are serialized by member name
 * rather than by number.
 */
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
	/// Every operation is asynchronous and takes a CancellationToken as its last parameter. Each
	/// job call names its server with a ServerIdDto, except CancelJobsAsync, which identifies the
	/// jobs by handle alone.
	/// </summary>
	[ServiceContract()]
	[Acm]
	public interface ILongRunningFacade
	{
		/// <summary>
		/// Handles are wrapped in GuidDto here, while StartRootJobAsync and the ReportClient calls
		/// take a plain Guid. A caller that cancels a job it started must therefore wrap the same
		/// Guid before passing it in.
		/// </summary>
		Task CancelJobsAsync(IEnumerable<GuidDto> jobHandles, System.Threading.CancellationToken ct);
		/// <summary>
		/// The category is a KnownJobType value. That enum mixes the members ending in RootJob (2
		/// to 18) with other job names (19 onward), so AcapInstallRootJob (12) and AcapInstall (19)
		/// are different filters.
		/// </summary>
		Task<IList<ServerJobDto>> ListRootJobsAsync(ServerIdDto serverId, KnownJobType category, System.Threading.CancellationToken ct);
		/// <summary>
		/// Progress is a plain Int32, and the contract gives it no range. The job is addressed by
		/// the server id plus the client-side handle, the same pair that ReportClientErrorAsync and
		/// ReportClientFinishedAsync take.
		/// </summary>
		Task ReportClientProgressAsync(ServerIdDto serverId, Guid clientJobHandle, Int32 progress, System.Threading.CancellationToken ct);
		/// <summary>
		/// Carries no error code or text, only the server and the handle of the client job being
		/// reported.
		/// </summary>
		Task ReportClientErrorAsync(ServerIdDto serverId, Guid clientJobHandle, System.Threading.CancellationToken ct);
		/// <summary>
		/// The only client report with a payload: the outcome travels as a
		/// ClientPlaceholderResultDto, under the same server id and client job handle used for the
		/// progress reports.
		/// </summary>
		Task ReportClientFinishedAsync(ServerIdDto serverId, Guid clientJobHandle, ClientPlaceholderResultDto result, System.Threading.CancellationToken ct);
		/// <summary>
		/// The caller chooses the Guid and no handle comes back, so the caller already holds the
		/// value it later needs for CancelJobsAsync or for matching the job in ListRootJobsAsync
		/// results.
		/// </summary>
		Task StartRootJobAsync(ServerIdDto serverId, Guid jobHandle, System.Threading.CancellationToken ct);
	}

	/// <summary>
	/// Whole-job outcome codes, mostly one error and one success member per operation. Values 0 to
	/// 21 and 24 to 29 have the same names and numbers as in DetailedChildJobResult. The values 22
	/// and 23 are RestoreDevice codes here but FactoryReset codes there, so a cast by number
	/// between the two enums turns RestoreDeviceError (22) into FactoryResetError.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	public enum JobResultCode
	{
		/// <summary>
		/// Being 0, this is also default(JobResultCode), so a result field that was never set reads
		/// as a successful firmware import.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		ImportFirmwareFinishedSuccessfully = 0,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ImportUnrecognizedFirmwareFileError = 1,

		/// <summary>
		/// Import has two error members (1 and 2) besides the success at 0, so a test for a failed
		/// import has to name both.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		ImportJobCouldNotAccessFirmwareFileInClient = 2,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportFirmwareFinishedSuccessfully = 3,

		/// <summary>
		/// The export error is split by side into ExportFirmwareServerError (4) and
		/// ExportFirmwareClientFileAccessError (5); a test for a failed export must check both.
		/// </summary>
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
		/// Upgrade has three error members (10, 11 and 12) and one success (13), so a check for a
		/// failed upgrade has to cover all three error values.
		/// </summary>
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

		/// <summary>
		/// The detailed restore codes in DetailedChildJobResult are RestoreError (72) and
		/// RestoreDevicesFinishedSuccessfully (73), not 22 and 23. Mapping a restore result between
		/// the two enums has to go by name.
		/// </summary>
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

		/// <summary>
		/// Highest value. An int above 29 cast to JobResultCode has no name here, and ToString
		/// prints it as a number.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		RemoveDeviceUserFinishedSuccessfully = 29,
	}

	/// <summary>
	/// Three-way outcome with the same names and numbers as the first three SimpleChildJobResult
	/// members (Ok 0, Failed 1, Canceled 2). A cast between the two keeps the meaning for these
	/// values, but SimpleChildJobResult values 3 to 5 cast into numbers JobResultStatus does not
	/// name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	public enum JobResultStatus
	{
		/// <summary>
		/// Ok is 0, so a status that was never assigned reads as success.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Ok = 0,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Failed = 1,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Canceled = 2,
	}

	/// <summary>
	/// Job states, with values 0 to 9 first and then 10 to 33 sorted by name. Several later names
	/// are other spellings or wordings of earlier states but have their own values: Canceled is 4
	/// while Cancelled is 14, and Finished (1), CompleteSuccess (17) and Successful (31) are three
	/// values. A check written against one name misses the others.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	public enum JobStatusDto
	{
		/// <summary>
		/// Start is 0, so default(JobStatusDto) is Start and an unset state reads as a job that has
		/// just started.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Start = 0,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Finished = 1,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		FinishedWithError = 2,

		/// <summary>
		/// FinishedDuringReconnect (3), FinishedWithError (2) and FinishedWithWarning (21) are
		/// separate values from Finished (1), so a test for any finished state has to name each of
		/// them.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		FinishedDuringReconnect = 3,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Canceled = 4,

		/// <summary>
		/// Progress (5) sits between Canceled (4) and StartPending (6), so the numbers do not
		/// follow a job's life. A range test such as status &gt;= Finished does not pick out
		/// finished states.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Progress = 5,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		StartPending = 6,

		/// <summary>
		/// CancelPending (7), Canceling (13) and Cancelling (15) are three distinct values for a
		/// cancel in progress, and none of them equals Canceled (4) or Cancelled (14).
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		CancelPending = 7,

		/// <summary>
		/// NoContactWithServer (8) and LostContactWithServer (23) are separate values, so a test
		/// for lost server contact that names one does not match the other.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		NoContactWithServer = 8,
		/// <summary>
		/// The job's state is not known (yet); counted as running.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Unknown = 9,

		// Named by the client's callers (the other generation of this enum):
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Aborted = 10,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Aborting = 11,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Blocked = 12,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Canceling = 13,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Cancelled = 14,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Cancelling = 15,

		/// <summary>
		/// CompleteFail (16), Failed (19), Faulted (20) and FinishedWithError (2) are four distinct
		/// values; a failure check has to list all those it should catch.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		CompleteFail = 16,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CompleteSuccess = 17,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Completing = 18,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Failed = 19,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Faulted = 20,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		FinishedWithWarning = 21,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Imported = 22,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		LostContactWithServer = 23,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Pending = 24,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Queued = 25,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Reconnecting = 26,

		/// <summary>
		/// Running (27) and RunningBackgroundOnClient (28) are separate values, so a test for a
		/// running job that compares with Running alone does not match the client-side variant.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Running = 27,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RunningBackgroundOnClient = 28,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Scheduled = 29,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Started = 30,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Successful = 31,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Waiting = 32,

		/// <summary>
		/// Highest value. Values are explicit, so inserting a member at its place by name renumbers
		/// nothing, and the next free value is 34. Because members are serialized by name, renaming
		/// one changes the contract even though its number stays.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		WaitingForUserInput = 33,
	}

	/// <summary>
	/// Job categories: All is 0, ClientPlaceholderJob is 1, the RootJob members run from 2 to 18,
	/// and from 19 onward other job names follow sorted by name. The later list repeats earlier
	/// kinds under other values. For example, UpgradeRootJob is 6 but Upgrade is 71 and
	/// UpgradeFirmware is 72.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	public enum KnownJobType
	{
		/// <summary>
		/// All is 0, so default(KnownJobType) is All, and a ListRootJobsAsync call with an
		/// unassigned category passes All.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		All = 0,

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

		// Named by the client's callers (the other generation of this enum):
		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapInstall = 19,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AdHocDeviceCommand = 20,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AddDeviceUser = 21,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AddUser = 22,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ApplicationAction = 23,

		/// <summary>
		/// AssignIP (24), AssignIp (25) and AssignIps (26) are three members, and the first two
		/// differ only in letter case. Names are case-sensitive in C# and in the serialized form,
		/// but a case-insensitive name lookup cannot tell them apart.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		AssignIP = 24,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AssignIp = 25,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AssignIps = 26,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AssignIpsByExternalConfiguration = 27,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AssignIpsByMacAddresses = 28,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CollectData = 29,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CollectNonIndexedFiles = 30,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ConfigureDevices = 31,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ConfigureSecureEntry = 32,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CreateAndApplyCertificatesFromRemoteCa = 33,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		DeleteCertificates = 34,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		DeviceConfiguration = 35,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		DisableDot1X = 36,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		EnableDot1X = 37,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		EnrolApplication = 38,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportFirmware = 39,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportIncidentReport = 40,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportRecordings = 41,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		FactoryDefaultByMacAddresses = 42,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		FactoryDefaultByTemporaryIp = 43,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		FactoryDefaultWithRebootRetry = 44,

		/// <summary>
		/// FactoryReset (45) is a different value from FactoryResetRootJob (9).
		/// FactoryDefaultByMacAddresses, FactoryDefaultByTemporaryIp and
		/// FactoryDefaultWithRebootRetry (42 to 44) are three more separate members.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		FactoryReset = 45,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		HttpsDisable = 46,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		HttpsEnable = 47,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		IdentifyByIpAddresses = 48,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		InstallCertificates = 49,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		InstallationVerifier = 50,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ManageDevices = 51,

		/// <summary>
		/// None is 52, not 0. The zero value of this enum is All, so a field left unset is All
		/// rather than None.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		None = 52,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RemoveDeviceUser = 53,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RemoveUser = 54,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RenewCertificates = 55,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RenewDeviceCertificates = 56,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Restart = 57,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SearchByRange = 58,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SecMemConsole = 59,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SeoExport = 60,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SeoIncident = 61,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetDateTime = 62,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetDateTimeSettings = 63,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetDeviceUserPassword = 64,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetInitialPassword = 65,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetPassword = 66,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetSecurityLevel = 67,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SystemReport = 68,

		/// <summary>
		/// Unknown is 69 and is not the default either, so code that wants unrecognised job types
		/// to read as Unknown must assign it explicitly.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Unknown = 69,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		UpdateApplicationStatus = 70,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Upgrade = 71,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		UpgradeFirmware = 72,

		/// <summary>
		/// Highest value. A new member placed among the sorted names needs its own explicit number,
		/// and the next free one is 74.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		ValidateServiceCodes = 73,
	}

	/// <summary>
	/// Coarse per-child outcome. Success is spread over Ok (0), Succeeded (4) and Success (5), and
	/// failure over Failed (1) and Error (3). A test for success that compares with Ok alone misses
	/// 4 and 5.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	public enum SimpleChildJobResult
	{
		/// <summary>
		/// Ok is 0, so a child result that was never assigned reads as success.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Ok = 0,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Failed = 1,

		/// <summary>
		/// Canceled (2) is the only cancel member here, and it has the same number as Canceled in
		/// JobResultStatus.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Canceled = 2,

		// Named by the client's callers (the other generation of this enum):
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Error = 3,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Succeeded = 4,

		/// <summary>
		/// Highest value. Only 0 to 2 have counterparts in JobResultStatus.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Success = 5,
	}

	/// <summary>
	/// Per-child outcome codes with explicit values that do not follow the listing order. The
	/// operation groups near the top carry numbers added after their first ones; for example,
	/// RestartDeviceInvalidCredentialsError is 61 though it is listed after 9. Together, the first
	/// part uses every value from 0 to 80, and 81 to 265 follow with names sorted alphabetically.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	public enum DetailedChildJobResult
	{
		/// <summary>
		/// Being 0, this is default(DetailedChildJobResult), so an unset detailed result reads as a
		/// successful firmware import.
		/// </summary>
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
		/// RestartDeviceInvalidCredentialsError (61) and RestartDeviceCommunicationError (62) sit
		/// in the restart group but far from 8 and 9. A range test such as value &lt;= 29 for the
		/// early operations leaves them out.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		RestartDeviceInvalidCredentialsError = 61,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RestartDeviceCommunicationError = 62,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		UpgradeDeviceError = 10,

		/// <summary>
		/// UpgradeDeviceInvalidCredentialsError, UpgradeDeviceCommunicationError and
		/// UpgradeDeviceFileReadError are 78 to 80, so upgrade errors here are 10, 11, 12 and 78 to
		/// 80. Further upgrade codes follow from 261 onward.
		/// </summary>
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
		/// AssignIPRediscoveryFailed is 49 and is a third assign outcome beside AssignIPError (14)
		/// and AssignIPFinishedSuccessfully (15).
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
		/// Here 22 and 23 are FactoryReset codes, while JobResultCode gives these numbers to
		/// RestoreDevice codes. Between the two enums, these are the shared numbers that carry
		/// different names.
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
		/// AcapInstallPackageNotValidError is 53, listed between 31 and 32, so the ACAP install
		/// codes are not one contiguous range.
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
		/// The certificate update group is CertificateUpdateFailed (51), CertificateUpdateSuccess
		/// (52) and CertificateUpdatePasswordFailed (77); the password failure falls outside the 51
		/// to 52 pair.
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

		/// <summary>
		/// CreateRestorePointsDeviceError is 70, apart from the 54 to 56 block of the same group.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		CreateRestorePointsDeviceError = 70,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CreateRestorePointsFinishedSuccessfully = 56,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ReplaceDeviceCommunicationError = 57,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ReplaceDeviceInvalidCredentialsError = 58,

		/// <summary>
		/// ReplaceError is the general error of the replace-device group (57 to 60, plus 65 for a
		/// restore point item). Its name does not carry the group's Device wording.
		/// </summary>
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
		/// NightlyRestorePointsNoChanges (69) is a separate outcome from
		/// NightlyRestorePointsFinishedSuccessfully (68), so a check that compares with 68 alone
		/// does not match a run reported as 69.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		NightlyRestorePointsNoChanges = 69,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RestoreDevicesCommunicationError = 75,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RestoreDevicesInvalidCredentialsError = 76,

		/// <summary>
		/// The restore group is numbered 72 to 76 but listed out of order, with the communication
		/// and credentials errors (75, 76) first.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		RestoreError = 72,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RestoreDevicesFinishedSuccessfully = 73,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RestoreDevicesRestorePointItemError = 74,

		/// <summary>
		/// JobCanceled (50) and Canceled (101) are two distinct cancel codes, and
		/// ExportRecordingCanceled (164) and ExportSnapshotCanceled (165) are two more. A
		/// cancellation check has to name each one it should catch.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		JobCanceled = 50,

		// Named by the client's callers (the other generation of this enum):
		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapInstallApplicationNotStartingError = 81,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapInstallClientServerUploadFilesError = 82,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapInstallDifferentApplicationRunning = 83,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapInstallFileSizeLimitation = 84,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapInstallLowEmbeddedDevelopmentVersion = 85,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapInstallMaximumNumberOfApplicationsReached = 86,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapInstallPackageInvalidForTargetError = 87,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapInstallRequireRestart = 88,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapLicenseAppIdNotMatchingKey = 89,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapLicenseAppVersionNotInKeyRange = 90,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapLicenseInstallFailed = 91,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapLicenseInvalidKey = 92,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapLicenseKeyBoundToAnotherDevice = 93,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AcapLicenseUnsupportedValue = 94,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AsfWriteFailed = 95,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AssignIPDeviceIsNotInTheSameNetworkAsTheClient = 96,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AssignIPJobAssignException = 97,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AssignIPNoDeviceFound = 98,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AssignIPNoDeviceWithThatMacAddress = 99,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AutostartNotSupportedByPackage = 100,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Canceled = 101,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CertificateInstallCertificateIsAlreadyInstalled = 102,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CertificateInstallClientCertificateAlreadyInstalled = 103,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CertificateInstallDeviceFirmwareDoesntSupport = 104,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CertificateInstallFailed = 105,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CertificateInstallFailedNotUniqueSerialNumber = 106,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CertificateInstallFailureCommunicatingWithDevice = 107,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CertificateInstallServerCertificateAlreadyInstalled = 108,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CertificateInstallWrongPassword = 109,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CertificatesGeneralHttpElementOfUnknownType = 110,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ClientResultNotSupported = 111,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CollectSystemReportDirectoryAccessError = 112,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CollectSystemReportFailed = 113,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CollectSystemReportServerError = 114,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CombinedEnableSuccess = 115,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CopyFilePlayerFailed = 116,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CouldNotConnectToDevice = 117,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CreateFolderFailed = 118,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CreateIncidentReportFailed = 119,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CreatePlayListError = 120,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CreatePlaylistFailed = 121,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		DeleteCertificatesDeviceDoesNotSupport = 122,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		DeleteCertificatesDeviceFailed = 123,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		DeleteCertificatesDeviceKeystoreUsed = 124,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		DeleteDeviceDeleteLocalDataImpossible = 125,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		DeviceMaintenanceJobFailed = 126,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		DeviceMaintenanceJobInstallerVerificationError = 127,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		DisableDot1XDeviceFirmwareDoesNotSupport = 128,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		DisableDot1XFailure = 129,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		DownloadFailed = 130,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		EnableDot1XCaCertificateBeforeValidityPeriod = 131,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		EnableDot1XCaCertificateExpired = 132,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		EnableDot1XCaCertificatesMissing = 133,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		EnableDot1XDeviceFirmwareDoesNotSupport = 134,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		EnableDot1XFailure = 135,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		EnableDot1XNoCsCertificateInstalled = 136,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		EnableDot1XSeveralCsCertificateInstalled = 137,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		EnableDot1XSuccess = 138,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		EndOfMedia = 139,

		/// <summary>
		/// ExportCommuicationError (140) and ExportCommunicationFailed (141) are separate values
		/// with different names, so matching either by name or number catches only one.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportCommuicationError = 140,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportCommunicationFailed = 141,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportCreateAccessFolderFailed = 142,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportCreateZipFailed = 143,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportDataFolderFailed = 144,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportDirectoryNotFound = 145,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportEndOfMediaStreamingFailed = 146,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportFailed = 147,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportFailedCommunicationException = 148,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportFailedFileAccessDenied = 149,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportFailedMediaException = 150,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportFailedUnknown = 151,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportFailedWriteException = 152,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportFileDirectoryMissing = 153,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportFileNotStarted = 154,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportFilePlayerFailed = 155,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportIncidentDisabled = 156,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportIncidentReportDirectoryNotFound = 157,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportIncidentReportIOException = 158,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportIncidentReportSuccess = 159,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportIncidentReportUnauthorizedAccess = 160,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportIncidentReportUnknownError = 161,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportMediaStreamingFailed = 162,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportPlaylistFailed = 163,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportRecordingCanceled = 164,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportSnapshotCanceled = 165,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportStreamingException = 166,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportSuccess = 167,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportUnknownError = 168,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ExportWriteToFileFailed = 169,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		FailedToWriteToExportFile = 170,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		FetchAcapApplicationStateError = 171,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		FetchAcapApplicationStateFetchFailedUnauthorized = 172,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		FetchAcapApplicationStateHttpError = 173,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		FirmwareUpgradeJob_DownloadFailed = 174,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		FirmwareUpgradeJob_ImportFailed = 175,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		GenerateCsrCAvalidityShorterThanRequestValidDays = 176,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		GenerateCsrCertificateOutOfDate = 177,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		GenerateCsrCertificateProblem = 178,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		HttpsDeviceFirmwareDoesNotSupport = 179,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		HttpsDisableFailure = 180,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		HttpsEnableFailure = 181,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		HttpsEnableSuccess = 182,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		HttpsLostConnectionFailure = 183,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		HttpsNoServerCertificatesInstalled = 184,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		HttpsSeveralServerCertificatesInstalled = 185,

		/// <summary>
		/// This member shares its name with the System.IO exception type. Inside code that imports
		/// System.IO, refer to it as DetailedChildJobResult.IOException.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		IOException = 186,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ImportConfigurationFailed = 187,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ImportConfigurationIncompatibleFirmwareError = 188,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ImportConfigurationPresetUnrecognizedError = 189,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ImportDataFolderFailed = 190,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ImportJobCouldNotAccessFirmwareFileInClientError = 191,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ImportJobErrorConnectingToDevice = 192,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ImportUnrecognizedImageFileError = 193,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		IpAddressChangedAndCertificatesDeleted = 194,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		JobContentError = 195,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		LostConnectionToDevice = 196,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		MaintenanceOperationFailed = 197,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		MediaException = 198,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		NotRunningAsAdmin = 199,

		/// <summary>
		/// OK (200) and Ok (201) differ only in letter case and are distinct from Success (247),
		/// the detailed success codes of each operation, and the zero value. A case-insensitive
		/// name lookup cannot tell OK from Ok.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		OK = 200,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Ok = 201,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		PlaylistFailed = 202,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		PresetInformationCollectorFailure = 203,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		PresetInformationCollectorIncompatibleFirmwareVersion = 204,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		PresetInformationCollectorSuccess = 205,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		PresetInformationCollectorUnknownPreset = 206,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RecordingDownloadFailed = 207,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RecordingManagementJobGeneralFailure = 208,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RecordingManagementJobNoRecordingPath = 209,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RecordingManagementJobRecordingPathNotAvailable = 210,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RemoveDeviceUserException = 211,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RenewCertificatesDeviceCancelled = 212,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RenewCertificatesDeviceCommunicationError = 213,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RenewCertificatesDeviceFailed = 214,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RenewCertificatesDeviceOk = 215,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ReplaceDeviceWithReconnectionClosedDown = 216,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ReplaceDeviceWithReconnectionFailed = 217,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetConfigurationFromPresetDetectedClientChange = 218,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetConfigurationFromPresetFailed = 219,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetConfigurationFromPresetMaintenenceFailed = 220,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetConfigurationFromPresetSetActionRuleFailed = 221,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetConfigurationFromPresetSetCodeFailed = 222,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetConfigurationFromPresetSetParameterFailed = 223,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetConfigurationFromPresetSetPrivacyMaskFailed = 224,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetConfigurationFromPresetSetStreamProfileFailed = 225,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetConfigurationFromPresetSetUnexpectedState = 226,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetConfigurationFromPresetSetVmdWindowFailed = 227,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetConfigurationFromPreset_ParameterLockedCannotSetParameter = 228,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetConfigurationIncompatibleConfigurationValueError = 229,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetConfigurationParameterExecutionError = 230,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetDateTimeException = 231,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetDevicePasswordException = 232,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetDevicePasswordFailure = 233,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetDevicePasswordHttpCommunicationError = 234,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetDevicePasswordIncorrectPasswordInDevice = 235,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetDeviceUserException = 236,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetPasswordOrSetUser_DeviceHttpCommunicationError = 237,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetPasswordOrSetUser_GeneralFailure = 238,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetPasswordOrSetUser_IncorrectPasswordInDevice = 239,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SetUserPasswordException = 240,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		StartApplicationFetchFailedTimeout = 241,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		StartApplicationFetchFailedUnauthorized = 242,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		StartApplicationHttpError = 243,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		StartApplicationNotInstalled = 244,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		StopApplicationFetchFailedUnauthorized = 245,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		StopApplicationHttpError = 246,

		/// <summary>
		/// Success is 247. It is a separate value from Ok, OK, the ...FinishedSuccessfully members
		/// and ExportSuccess (167).
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Success = 247,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		TelvonexFilePlayerNotDownloaded = 248,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		TimeSyncJobCouldNotConnectToDevice = 249,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		TimeSyncJobFailed = 250,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		UnableToCopyTelvonexFilePlayer = 251,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		UnableToZip = 252,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		UnknownDeviceType = 253,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		UnknownExportError = 254,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		UpdateConfigurationFromPresetFailed = 255,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		UpdateConfigurationFromPresetFailedToFindPresetForThisDevice = 256,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		UpdateConfigurationFromPresetIncompatibleFirmwareVersionToIgnorePreset = 257,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		UpdateConfigurationFromPresetIpAddressesInPresetHasChanged = 258,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		UpdateIPAddressRangeLengthExceeded = 259,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		UpdateStreamProfileJobStreamProfileConflictsWithPartialUpdate = 260,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		UpgradeDeviceFirmwareFileReadError = 261,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		UpgradeDeviceFirmwareHttpCommunicationError = 262,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		UpgradeDeviceFirmwareIncorrectPasswordInDevice = 263,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		UpgradeDeviceFirmwareMethodThrowAnException = 264,

		/// <summary>
		/// Highest value. ZipFailed (265), UnableToZip (252) and ExportCreateZipFailed (143) are
		/// three separate zip failure codes.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		ZipFailed = 265,
	}
}
