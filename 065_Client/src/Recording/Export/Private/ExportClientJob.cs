/*
 * Exports a list of recordings from one server to files in the user's export folder and reports
 * the outcome to a server-side long-running job. Initialize stores the server, recordings and
 * signature, StartExportAsync creates and starts the job, and ExportAsync then does the work.
 * Before the export it can create the export folder and copy the file player. Each recording is
 * then streamed through a filter chain: data channel reader, frame deserializer, progress filter,
 * optional decryption, and an ASF writer. Progress is derived from frame timestamps across all
 * recordings. One result code per step is sent when the job finishes.
 */
namespace Client.Recording.Export.Private
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.ServiceModel;
	using System.Threading;
	using System.Threading.Tasks;

	using AcsCore.AsfExport;

	using Telvonex.Core.Contracts;
	using Telvonex.Core.Logging;
	using Telvonex.MediaStreaming;
	using Telvonex.MediaStreaming.DataStreaming;
	using Telvonex.MediaStreaming.ServerClientConnection;

	using CA.Core.ApplicationSettings;
	using CA.Core.IO;
	using CA.Core.FileSystem;
	using CA.Core.Security.Cryptography;

	using Client.Application.Tasks;
	using Client.Common.AuditLogging;
	using Client.Common.MediaStreaming;
	using Client.Properties;
	using Client.Recording.Settings;

	using WindowsClientApi.Common.LongRunning;
	using WindowsClientApi.Streaming.MediaStreaming;
	using WindowsClientApi.Video.Recording;

	using ServerId = Telvonex.ClientCommunication.Servers.ServerId;

	internal class ExportClientJob : IExportClientJob
	{
		private const int NotEnoughSpaceOnDiskHResult = unchecked((int)0x80070070);

		private readonly IMediaStreamingService mediaStreamingService;

		private readonly IAesEncryptionService encryptionService;

		private readonly ITelvonexMediaTypeService telvonexMediaTypeService;

		private readonly IMediaServerSessionService mediaServerSessionService;

		private readonly IMediaStreamUriService mediaStreamUriService;

		private readonly ILocations locations;

		private readonly IExportFacade exportFacade;

		private readonly IAuditLogService auditLogService;

		private readonly IRecordingUserSettings recordingUserSettings;

		private readonly ILongRunningFacade longRunningFacade;

		/// <summary>
		/// Builds the client job for a server and root job handle; StartExportAsync calls it once
		/// the handles are known.
		/// </summary>
		private readonly Func<ServerId, Guid, IClientJob> clientJobProvider;

		/// <summary>
		/// Recordings that finished writing, in export order; BuildPlaylist lists only these files.
		/// </summary>
		private readonly IList<ExportRecordingViewModel> exported = new List<ExportRecordingViewModel>();

		private ServerId serverId;

		private IReadOnlyList<ExportRecordingViewModel> toExport;

		private string digitalSignature;

		private IClientJob clientJob;

		private Guid clientJobHandle;

		private Guid rootJobHandle;

		private bool isDisposed;

		/// <summary>
		/// Sum of all recording durations in ticks, the denominator of the progress percentage.
		/// </summary>
		private long totalRecordingTicks;

		/// <summary>
		/// Ticks of media processed so far, summed over all recordings; it is not reset between
		/// recordings.
		/// </summary>
		private long progress;

		/// <summary>
		/// Last percentage sent; ProgressAction only reports once the value has risen by at least
		/// one.
		/// </summary>
		private int lastSendProgress;

		/// <summary>
		/// Timestamp of the last frame seen; ExportAsync resets it to each recording's start in
		/// UTC.
		/// </summary>
		private DateTime lastPos;

		public ExportClientJob(
			ILocations locations,
			IExportFacade exportFacade,
			IAuditLogService auditLogService,
			IRecordingUserSettings recordingUserSettings,
			ILongRunningFacade longRunningFacade,
			Func<ServerId, Guid, IClientJob> clientJobProvider,
			IMediaStreamUriService mediaStreamUriService,
			IMediaServerSessionService mediaServerSessionService,
			ITelvonexMediaTypeService telvonexMediaTypeService,
			IAesEncryptionService encryptionService,
			IMediaStreamingService mediaStreamingService)
		{
			this.locations = locations;
			this.exportFacade = exportFacade;
			this.auditLogService = auditLogService;
			this.recordingUserSettings = recordingUserSettings;
			this.longRunningFacade = longRunningFacade;
			this.clientJobProvider = clientJobProvider;
			this.mediaStreamUriService = mediaStreamUriService;
			this.mediaServerSessionService = mediaServerSessionService;
			this.telvonexMediaTypeService = telvonexMediaTypeService;
			this.encryptionService = encryptionService;
			this.mediaStreamingService = mediaStreamingService;
		}

		/// <summary>
		/// Must be called before StartExportAsync and ExportAsync, which read these fields without
		/// checking them.
		/// </summary>
		public void Initialize(ServerId id, IReadOnlyList<ExportRecordingViewModel> recordings, string signature)
		{
			this.serverId = id;
			this.toExport = recordings;
			this.digitalSignature = signature;
		}

		public async Task StartExportAsync(CancellationToken ct)
		{
			// The server returns two handles: the root job, and the client download job this
			// instance reports on.
			var jobData = await this.exportFacade.CreateExportRecordingsJobAsync(this.serverId, ct);
			this.rootJobHandle = jobData.RootJobHandle;
			this.clientJobHandle = jobData.ClientDownloadJobHandle;
			// The client job is created and registered for the download handle before the root job
			// is started.
			this.clientJob = this.clientJobProvider(this.serverId, this.rootJobHandle);
			this.clientJob.Register(this.clientJobHandle);

			await this.longRunningFacade.StartRootJobAsync(this.serverId, this.rootJobHandle, ct);
		}

		/// <summary>
		/// Requires StartExportAsync to have run first, because clientJob and its handle are only
		/// set there.
		/// </summary>
		public async Task ExportAsync()
		{
			await this.clientJob.WaitForStartAsync(this.clientJobHandle);

			this.lastSendProgress = 0;
			// Not awaited: progress reports run alongside the export, and
			// ReportClientProgressAsync only logs a communication failure.
			this.ReportClientProgressAsync(this.clientJobHandle, 0).FailOnFaulted();

			// Example: two recordings of 10 and 30 minutes give a total of 40 minutes in ticks.
			this.totalRecordingTicks = this.toExport.Sum(e => (e.End.Ticks - e.Start.Ticks));

			var results = new List<DetailedChildJobResult>();
			try
			{
				// A failure to create the folder is recorded as ExportFileNotStarted and blocks
				// all downloads below.
				Directory.CreateDirectory(this.recordingUserSettings.ExportVideoPath);
			}
			catch (Exception x) when (x.IsNotFatal())
			{
				Telvonex.Core.Logging.Log.Warn($"Failed to create folder '{this.recordingUserSettings.ExportVideoPath}'. {x}");
				results.Add(DetailedChildJobResult.ExportFileNotStarted);
			}

			if (!this.CopyFilePlayer())
			{
				results.Add(DetailedChildJobResult.TelvonexFilePlayerNotDownloaded);
			}

			// An empty list passes All, so the recordings are exported only when neither setup
			// step above added a failure code.
			if (results.All(r => r == DetailedChildJobResult.OK))
			{
				// A failed recording adds its own error code and the loop goes on to the next one.
				// That recording is then left out of exported and gets no audit entry.
				foreach (var model in this.toExport)
				{
					try
					{
						// Runs before lastPos is set, the note is written and the download starts,
						// so all three use the model after this call.
						model.EnsureFileIsUnique();
						this.lastPos = model.Start.ToUniversalTime();
						this.CreateNoteFile(model);
						await this.DownloadRecordingAsync(model);
						this.AddAuditLog(model);
						this.exported.Add(model);
						results.Add(DetailedChildJobResult.OK);
					}
					catch (DirectoryNotFoundException x)
					{
						Telvonex.Core.Logging.Log.Warn($"Failed export to file '{model.File}'. {x}");
						results.Add(DetailedChildJobResult.ExportFileDirectoryMissing);
					}
					catch (AsfWriteException x)
					{
						Telvonex.Core.Logging.Log.Warn($"Failed export to file '{model.File}'. {x}");
						results.Add(DetailedChildJobResult.FailedToWriteToExportFile);
					}
					catch (MediaException x)
					{
						Telvonex.Core.Logging.Log.Warn($"Failed export to file '{model.File}'. {x}");
						results.Add(DetailedChildJobResult.ExportStreamingException);
					}
					catch (CommunicationException x)
					{
						Telvonex.Core.Logging.Log.Warn($"Failed export to file '{model.File}'. {x}");
						results.Add(DetailedChildJobResult.ExportCommuicationError);
					}
					catch (Exception x) when (x.IsNotFatal())
					{
						Telvonex.Core.Logging.Log.Warn($"Failed export to file '{model.File}'. {x}");
						results.Add(DetailedChildJobResult.UnknownExportError);
					}
				}
			}

			// The playlist is only built when every recording succeeded; a single failure leaves
			// out the playlist.
			if (results.All(r => r == DetailedChildJobResult.OK) && this.recordingUserSettings.CreatePlaylist)
			{
				try
				{
					this.BuildPlaylist();
				}
				catch (Exception x) when (x.IsNotFatal())
				{
					Telvonex.Core.Logging.Log.Warn($"Failed to create playlist {x}");
					results.Add(DetailedChildJobResult.CreatePlayListError);
				}
			}

			// The final 100 is sent no matter what the results are, followed by the result codes.
			this.ReportClientProgressAsync(this.clientJobHandle, 100).FailOnFaulted();
			this.ReportClientFinishedAsync(this.clientJobHandle, results).FailOnFaulted();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The isDisposed flag makes repeated calls do nothing; the client job is only disposed on
		/// the Dispose() path.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (this.isDisposed)
			{
				return;
			}

			if (disposing)
			{
				this.clientJob?.Dispose();
			}

			this.isDisposed = true;
		}

		/// <summary>
		/// Copy Telvonex File Player exe to the export folder, returns false if operation failed
		/// </summary>
		/// <returns>True if file player was successfully copied or file already exist</returns>
		private bool CopyFilePlayer()
		{
			if (!this.recordingUserSettings.IncludeFilePlayerInExport)
			{
				return true;
			}

			Log.Info("Start to copy TELVONEX File Player file.");

			// The player is an embedded resource of the Client assembly, chosen by a
			// case-insensitive match on the end of the file name.
			var assembly = Assembly.Load("Client");

			var resourcePath = assembly.GetManifestResourceNames().First(resource => resource.EndsWith(this.locations.TelvonexPlayerFileName, StringComparison.OrdinalIgnoreCase));

			var destinationPath = Path.Combine(this.recordingUserSettings.ExportVideoPath, this.locations.TelvonexPlayerFileName);

			// An existing player in the export folder is kept as is and counts as success.
			if (File.Exists(destinationPath))
			{
				return true;
			}

			if (destinationPath.IsInvalidFilePath())
			{
				Log.Warn(string.Format(CultureInfo.InvariantCulture, "Unable to copy file since the destination path {0} is empty or contains invalid path characters.", destinationPath));
				return false;
			}

			if (string.IsNullOrEmpty(resourcePath))
			{
				Log.Warn(string.Format(CultureInfo.InvariantCulture, "Unable to copy file since the resource path {0} is null or empty", resourcePath));
				return false;
			}

			try
			{
				using (var source = assembly.GetManifestResourceStream(resourcePath))
				{
					using (var destination = File.OpenWrite(destinationPath))
					{
						Log.Info("Copying file player binary.");
						source.CopyTo(destination);
					}
				}

				return true;
			}
			catch (IOException x) when (x.HResult == NotEnoughSpaceOnDiskHResult)
			{
				// Only for the disk-full HResult is the partly written file deleted before
				// reporting failure; other errors leave it in place.
				CleanUpFile(destinationPath);
				Log.Warn("Unable to copy file, IOException " + x.Message);
				return false;
			}
			catch (Exception x) when (x.IsNotFatal())
			{
				Log.Warn("Unable to copy file {0}", x);
				return false;
			}
		}

		private void BuildPlaylist()
		{
			Log.Info("Building Playlist");

			// The name is the localized playlist word followed by today's local date in yyyy-MM-dd
			// form and the .asx extension.
			var displayName = ResourcesExtension.FormatUI("{0} {1:yyyy-MM-dd}.asx", Resources.PlayList, DateTime.Now);
			var playListFileName = Path.Combine(this.recordingUserSettings.ExportVideoPath, displayName);
			playListFileName = FileUtilities.GetUniqueFileName(playListFileName);

			// Every exported file is listed, since the playlist is only built when all recordings
			// succeeded. A list with no recordings gives no files, and the method returns without
			// writing.
			var files = this.exported.Select(request => request.File).ToList();
			if (files.Count == 0)
			{
				Log.Info("Playlist was not exported since it was empty");
				return;
			}

			if (playListFileName.IsInvalidFilePath())
			{
				Log.Warn(ResourcesExtension.FormatUI("Unable to create playlist file since the selected path {0} is empty or contains invalid path characters.", playListFileName));
				return;
			}

			// CreateNew throws if the file already exists; ExportAsync logs that and reports
			// CreatePlayListError.
			using (Stream stream = new FileStream(playListFileName, FileMode.CreateNew))
			{
				AsfPlaylist.CreatePlaylist(stream, displayName, files, true);
			}
		}

		private async Task DownloadRecordingAsync(ExportRecordingViewModel recording)
		{
			Log.Info($"Start export to file '{recording.File}'");

			// Without a media server session nothing can be written, so the recording fails with a
			// communication error.
			if (!this.mediaServerSessionService.TryGetMediaServerSessionRecord(this.serverId, out var mediaServerSessionEntity))
			{
				throw new CommunicationException("No media server session exists for the server.");
			}

			// The chain is built per recording, so each call opens its own read channel and output
			// file.
			var filterChain = await this.GetFilterChainRunnerAsync(recording, mediaServerSessionEntity);
			var stopwatch = Stopwatch.StartNew();

			try
			{
				// CancellationToken.None: once started, a recording download can't be cancelled
				// from here. The stopwatch stops in the finally block whether or not the download
				// fails.
				await filterChain.ExecuteAsync(CancellationToken.None);
			}
			finally
			{
				stopwatch.Stop();
			}

			Log.Info("Completed export to file '{0}' in {1}", recording.File, stopwatch.Elapsed.ToString("hh\\:mm\\:ss\\.f", CultureInfo.InvariantCulture));
		}

		private void CreateNoteFile(ExportRecordingViewModel model)
		{
			// Notes are written only when the setting is on and the text is not blank. A write
			// failure is logged and does not fail the recording.
			if (!this.recordingUserSettings.IncludeNotesInExport || string.IsNullOrWhiteSpace(model.Notes))
			{
				return;
			}

			try
			{
				File.WriteAllText(model.NoteFile, model.Notes);
			}
			catch (Exception x) when (x.IsNotFatal())
			{
				Log.Warn("Unable to create {0} file: {1}", model.NoteFile, x);
			}
		}

		/// <summary>
		/// Called only after the download has completed, so only exported recordings are logged.
		/// Start and end are sent in UTC with invariant formatting.
		/// </summary>
		private void AddAuditLog(ExportRecordingViewModel recording)
		{
			var now = DateTime.UtcNow;
			var newEntry = new AddLogObject
			{
				TimeStamp = now,
				LogType = WindowsClientApi.Common.LogHandling.Dtos.LogType.ExportVideoCamera,
				Args = new object[]
						{
								WindowsClientApi.Common.LogHandling.Dtos.LogKey.CameraName, recording.RecordingModel.Camera.Name,
								WindowsClientApi.Common.LogHandling.Dtos.LogKey.ExportVirtualCameraTimeStart, recording.Start.ToUniversalTime().ToString(CultureInfo.InvariantCulture),
								WindowsClientApi.Common.LogHandling.Dtos.LogKey.ExportVirtualCameraTimeEnd, recording.End.ToUniversalTime().ToString(CultureInfo.InvariantCulture)
						},
				LoggedObjectId = default
			};

			this.auditLogService.PostAuditLog(this.serverId, new List<AddLogObject> { newEntry });
		}

		private async Task<FilterChainRunner> GetFilterChainRunnerAsync(ExportRecordingViewModel recording, MediaServerSessionRecord mediaServerSessionEntity)
		{
			var writer = new AsfWriter(
						this.telvonexMediaTypeService,
						recording.File,
						ExportHelper.GetExportAttributes(recording),
						ExportHelper.GetAsfSignatureAttributes(this.digitalSignature));

			// The reader is opened after the writer is constructed. The playback URI carries the
			// session and the time range.
			var reader = await this.GetDataChannelReaderAsync(mediaServerSessionEntity, recording);

			ProgressReportingFilter progressReportingFilter;
			// With a session key, frames are decrypted before they reach the writer. Without one,
			// frames go straight to the writer.
			if (mediaServerSessionEntity.EncryptionKey != null)
			{
				var decryption = new DecryptionFilter(this.encryptionService, writer, mediaServerSessionEntity.EncryptionKey);
				progressReportingFilter = new ProgressReportingFilter(decryption, this.ProgressAction);
			}
			else
			{
				Log.Warn("No encryption is used when exporting");
				progressReportingFilter = new ProgressReportingFilter(writer, this.ProgressAction);
			}

			// Data flows reader → byte thread → deserializer → progress filter → decryption (if
			// any) → ASF writer.
			var deserializer = new MediaFrameDeserializer { Output = progressReportingFilter };
			var fileThread = new ByteFilterThread(ThreadPriority.BelowNormal) { Source = reader, Input = reader, Output = deserializer, ThreadName = "AsfConversion" };
			return new FilterChainRunner(fileThread);
		}

		/// <summary>
		/// Receives the timestamp of each processed frame and adds the time since the previous
		/// frame to progress.
		/// </summary>
		private void ProgressAction(DateTime dateTime)
		{
			TimeSpan diff = dateTime - this.lastPos;
			this.lastPos = dateTime;
			this.progress += diff.Ticks;

			// Example: with 40 minutes in total, after the first 10 minutes processed,
			// Ceiling(10/40 × 100) gives 25.
			int newProgress = (int)Math.Ceiling(((double)this.progress / this.totalRecordingTicks) * 100d);
			// Reports only on a rise of at least one percent, which limits how many server calls
			// are made.
			if (newProgress < this.lastSendProgress + 1)
			{
				return;
			}

			// The value sent is clamped to 0–100.
			this.lastSendProgress = Math.Min(Math.Max(newProgress, 0), 100);
			this.ReportClientProgressAsync(this.clientJobHandle, this.lastSendProgress).FailOnFaulted();
		}

		private async Task ReportClientProgressAsync(Guid handle, int p)
		{
			try
			{
				await this.clientJob.ReportClientProgressAsync(handle, p, CancellationToken.None);
			}
			catch (CommunicationException x)
			{
				Log.Warn("Failed to report client progress {0}", x);
			}
		}

		private async Task ReportClientFinishedAsync(Guid handle, IList<DetailedChildJobResult> results)
		{
			try
			{
				// Each result code is wrapped in an ExportJobDataDto, one per setup failure or
				// recording.
				await this.clientJob.ReportClientFinishedAsync(
					handle,
					new ClientPlaceholderResultDto
					{
						Results = results.Select(r => new WindowsClientApi.Streaming.Export.ExportJobDataDto(r)).Cast<object>().ToList()
					},
					CancellationToken.None);
			}
			catch (CommunicationException x)
			{
				Log.Warn("Failed to report client progress {0}", x);
			}
		}

		private async Task<DataChannelReader> GetDataChannelReaderAsync(MediaServerSessionRecord mediaServerSessionEntity, ExportRecordingViewModel recording)
		{
			var playbackUri = this.GetPlaybackUri(mediaServerSessionEntity, recording);
			var channel = await this.mediaStreamingService.GetReadChannelAsync(this.serverId, playbackUri, CancellationToken.None);

			return new DataChannelReader((IExtendedDataChannel)channel);
		}

		private Uri GetPlaybackUri(MediaServerSessionRecord mediaServerSessionEntity, ExportRecordingViewModel recording)
		{
			return this.mediaStreamUriService.GetExportPlaybackUri(
				// The extended recording id names the recorded stream (and so its quality); no metadata, overlays off, audio kept.
				new PlaybackRequest(
						this.serverId,
						recording.RecordingModel.Camera.Id.Value,
						recording.RecordingModel.ExtendedRecordingId.InternalValue,
						recording.Start,
						recording.End,
						false,
						false,
						mediaServerSessionEntity,
						false,
						true));
		}

		/// <summary>
		/// A failed delete is only logged, so the caller still returns its own failure result.
		/// </summary>
		private static void CleanUpFile(string filePath)
		{
			try
			{
				File.Delete(filePath);
			}
			catch (Exception x) when (x.IsNotFatal())
			{
				Log.Warn($"Failed to delete file {filePath}");
			}
		}

		private static RequestedQualityLevel ConvertToRequestedQualityLevel(QualityLevel qualityLevel)
		{
			switch (qualityLevel)
			{
				case QualityLevel.Maximum: return RequestedQualityLevel.HighestAvailable;
				case QualityLevel.High: return RequestedQualityLevel.High;
				case QualityLevel.Medium: return RequestedQualityLevel.Medium;
				case QualityLevel.External: return RequestedQualityLevel.External;
				case QualityLevel.Low: return RequestedQualityLevel.Low;
				default:
					throw Asserter.FailException();
			}
		}
	}
}
