namespace WindowsClientApi.Common.LongRunning
{
	using System;

	using System.Runtime.Serialization;

	using WindowsClientApi.DeviceHandling.Acap;
	using WindowsClientApi.DeviceHandling.Firmware.Dtos;
	using WindowsClientApi.DeviceHandling.UpgradeFirmware;

	/// <summary>
	/// Argument, PipeInput and Result are typed as object, so every concrete type they may hold
	/// must be listed as a known type.
	/// </summary>
	[DataContract]
	[KnownType(typeof(ExportFirmwareDto))]
	[KnownType(typeof(ExportFirmwareResultDto))]
	[KnownType(typeof(ImportFirmwareResultDto))]
	[KnownType(typeof(DownloadFirmwareRequestDto))]
	[KnownType(typeof(RootJobResultDto))]
	[KnownType(typeof(ChildJobResultDto))]
	[KnownType(typeof(System.Collections.Generic.List<ExportFirmwareDto>))]
	[KnownType(typeof(System.Collections.Generic.List<FirmwareDto>))]
	[KnownType(typeof(ApplicationFileDto))]
	[KnownType(typeof(System.Collections.Generic.List<string>))]
	[KnownType(typeof(object[]))]
	public class ServerJobDto : Dto
	{
		/// <summary>
		/// The job handle becomes Id; StartedTime is null until the job starts.
		/// </summary>
		public ServerJobDto(Guid jobHandle, KnownJobType jobType, 
			object result, string traceback, object argument, object pipeInput,
			bool isRootNode, bool isClientJobsFinished, JobOwnerDto jobOwner, DateTime addedTime, DateTime? startedTime, DateTime stoppedTime, JobStatusDto status, int progress, string serverName)
		{
			Id = jobHandle;
			JobType = jobType;
			Result = result;
			Traceback = traceback;
			Argument = argument;
			PipeInput = pipeInput;
			IsRootNode = isRootNode;
			IsClientJobsFinished = isClientJobsFinished;
			JobOwner = jobOwner;
			AddedTime = addedTime;
			StartedTime = startedTime;
			StoppedTime = stoppedTime;
			Status = status;
			Progress = progress;
			ServerName = serverName;
		}

		[DataMember]
		public Guid Id { get; private set; }

		[DataMember]
		public KnownJobType JobType { get; private set; }

		[DataMember]
		public object Argument { get; private set; }

		[DataMember]
		public object PipeInput { get; private set; }

		/// <summary>
		/// Settable so a finished result can be attached after the job snapshot exists.
		/// </summary>
		[DataMember]
		public object Result { get; set; }

		[DataMember]
		public string Traceback { get; private set; }

		[DataMember]
		public bool IsRootNode { get; private set; }

		/// <summary>
		/// A flag idnicating if all client jobs has finished.
		/// This is used on the client side to synchronize jobs that spawns client jobs
		/// to make sure all client jobs are finished before the end user receives "FinishedEvent".
		/// </summary>
		[DataMember]
		public bool IsClientJobsFinished { get; set; }

		[DataMember]
		public JobOwnerDto JobOwner { get; private set; }

		[DataMember]
		public DateTime AddedTime { get; private set; }

		[DataMember]
		public DateTime? StartedTime { get; private set; }

		/// <summary>
		/// Not nullable, unlike StartedTime, so a job that is still running carries some
		/// placeholder stop time.
		/// </summary>
		[DataMember]
		public DateTime StoppedTime { get; private set; }

		/// <summary>
		/// Settable so the status can move on after the snapshot is built.
		/// </summary>
		[DataMember]
		public JobStatusDto Status { get; set; }

		/// <summary>
		/// The progress of the job, a value between 0-100 where 100 is finished.
		/// If an indeterminate progress a value of -1 will be set.
		/// </summary>
		[DataMember]
		public int Progress { get; private set; }

		[DataMember]
		public string ServerName { get; private set; }

		/// <summary>
		/// Unknown counts as running, so a job of uncertain state is not treated as done.
		/// </summary>
		public bool IsRunning
		{
			get
			{
				return Status == JobStatusDto.StartPending || Status == JobStatusDto.Unknown || Status == JobStatusDto.Progress;
			}
		}

		/// <summary>
		/// Cancelled jobs count as finished. Any status in neither set makes both properties false.
		/// </summary>
		public bool IsFinished
		{
			get
			{
				return Status == JobStatusDto.Finished || Status == JobStatusDto.FinishedWithError || Status == JobStatusDto.FinishedDuringReconnect || Status == JobStatusDto.Canceled;
			}
		}
	}
}
