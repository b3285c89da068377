/*
 * Exports a list of recordings on the client side as one job that a server tracks. Initialize
 * stores the server, the recordings and the signature. StartExportAsync then creates the root and
 * client job handles and starts the root job. ExportAsync waits for the client job to start,
 * prepares the export folder and the optional file player, and downloads each recording through a
 * filter chain into an ASF file. Along the way it writes note files, audit logs and, if every step
 * succeeded, a playlist, and it reports progress and a per-step result list back through the
 * client job.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using AcsCore.AsfExport;
using Client.Application.Tasks;
using Client.Common.AuditLogging;
using Client.Common.MediaStreaming;
using Client.Properties;
using CA.Core.ApplicationSettings;
using CA.Core.IO;
using CA.Core.FileSystem;
using CA.Core.Properties;
using CA.Core.Security.Cryptography;
using Client.Views.Navigation.Playback.Settings;
using WindowsClientApi.Common.LogHandling.Dtos;
using WindowsClientApi.Common.LongRunning;
using WindowsClientApi.Streaming.Export;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.Recording;
using Telvonex.MediaStreaming.DataStreaming;
using Telvonex.MediaStreaming.ServerClientConnection;
using Client.Recording.Export;
using ProgressReportingFilter = Client.Recording.Export.ProgressReportingFilter;

namespace Client.Views.Navigation.Playback.Export.Private
{
    /// <summary>
    /// Handles export of recording in client
    /// </summary>
    internal class ExportClientJob : IExportClientJob
    {
        /// <summary>
        /// Compared with IOException.HResult in CopyFilePlayer to tell a full disk apart from other
        /// copy failures, so only that case deletes the partly written file.
        /// </summary>
        private const int NotEnoughSpaceOnDiskHResult = -2147024784;
        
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
        /// Builds the IClientJob from the server and the root job handle; it is called once in
        /// StartExportAsync.
        /// </summary>
        private readonly Func<ServerId, Guid, IClientJob> clientJobProvider;
        /// <summary>
        /// Holds only recordings whose download and audit log both succeeded, in export order;
        /// BuildPlaylist lists exactly these files.
        /// </summary>
        private readonly IList<ExportRecordingViewModel> exported = new List<ExportRecordingViewModel>();

        private ServerId serverId;
        /// <summary>
        /// Set by Initialize; ExportAsync reads it for the total duration and the download loop, so
        /// Initialize must run first.
        /// </summary>
        private IReadOnlyList<ExportRecordingViewModel> toExport;
        private string digitalSignature;

        /// <summary>
        /// Null until StartExportAsync runs; ExportAsync, the report methods and Dispose all go
        /// through it, and Dispose tolerates null.
        /// </summary>
        private IClientJob clientJob;
        private Guid clientJobHandle;
        private Guid rootJobHandle;
        private bool isDisposed;
        /// <summary>
        /// Sum of all recording durations in ticks and the denominator of the percentage in
        /// ProgressAction.
        /// </summary>
        private long totalRecordingTicks;
        /// <summary>
        /// Ticks of media written so far, summed across all recordings rather than reset per
        /// recording.
        /// </summary>
        private long progress;
        /// <summary>
        /// Last percentage sent to the server, kept so ProgressAction only reports when the value
        /// rises by at least one.
        /// </summary>
        private int lastSendProgress;
        /// <summary>
        /// Timestamp of the previous progress point; each new point adds the gap since this value
        /// to progress.
        /// </summary>
        private DateTime lastPos;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportClientJob" /> class.
        /// </summary>
        /// <param name="locations">The locations.</param>
        /// <param name="exportFacade">The export facade.</param>
        /// <param name="auditLogService">The audit log service.</param>
        /// <param name="recordingUserSettings">The recording user settings.</param>
        /// <param name="longRunningFacade">The long running facade.</param>
        /// <param name="clientJobProvider">The client job provider.</param>
        /// <param name="mediaStreamUriService">The media stream URI service.</param>
        /// <param name="mediaServerSessionService">The media server session service.</param>
        /// <param name="telvonexMediaTypeService">The telvonex media type service.</param>
        /// <param name="encryptionService">The encryption service.</param>
        /// <param name="mediaStreamingService">The media streaming service.</param>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1611:ElementParametersMustBeDocumented", Justification = "Reviewed.")]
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
        /// Initializes the specified identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="recordings">The recordings.</param>
        /// <param name="signature">The signature.</param>
        public void Initialize(ServerId id, IReadOnlyList<ExportRecordingViewModel> recordings, string signature)
        {
            // Only stores the values; nothing is validated here, and later calls use serverId and
            // toExport as given.
            this.serverId = id;
            this.toExport = recordings;
            this.digitalSignature = signature;
        }

        /// <summary>
        /// Starts the export asynchronous.
        /// </summary>
        /// <param name="ct">The ct.</param>
        [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1121:UseBuiltInTypeAlias", Justification = "Reviewed.")]
        public async Task StartExportAsync(CancellationToken ct)
        {
            // The facade returns two handles: the root handle drives the long running job, and the
            // client download handle is what this class reports on.
            var handle = await this.exportFacade.CreateExportRecordingsJobAsync(this.serverId, ct);
            this.rootJobHandle = handle.RootJobHandle;
            this.clientJobHandle = handle.ClientDownloadJobHandle;
            // The client job is created and the client handle registered before the root job is
            // started, so ExportAsync can wait on this same handle.
            this.clientJob = this.clientJobProvider(this.serverId, this.rootJobHandle);
            this.clientJob.Register(this.clientJobHandle);

            await this.longRunningFacade.StartRootJobAsync(this.serverId, this.rootJobHandle, ct);
        }

        /// <summary>
        /// Starts the export asynchronous.
        /// </summary>
        public async Task ExportAsync()
        {
            // Blocks until the client job signals start for the handle registered in
            // StartExportAsync, which therefore must have completed first.
            await this.clientJob.WaitForStartAsync(this.clientJobHandle);
            this.lastSendProgress = 0;
            #pragma warning disable CS4014
            // The report is not awaited, so the export proceeds without waiting for the server to
            // receive the zero.
            this.ReportClientProgressAsync(this.clientJobHandle, 0).FailOnFaulted();
            #pragma warning restore CS4014

            // For recordings 10:00 to 10:05 and 11:00 to 11:10 this gives 5 + 10 = 15 minutes of
            // ticks, so a frame 3 minutes in counts as 20 percent.
            this.totalRecordingTicks = this.toExport.Sum(e => e.End.Ticks - e.Start.Ticks);

            // Collects one entry per setup failure and one per recording, and the whole list is
            // sent to the server at the end.
            var results = new List<DetailedChildJobResult>();

            try
            {
                // CreateDirectory does nothing when the folder already exists, so only real
                // failures reach the catch.
                Directory.CreateDirectory(this.recordingUserSettings.ExportVideoPath);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to create folder '{this.recordingUserSettings.ExportVideoPath}'. {e}");
                 results.Add(DetailedChildJobResult.CreateFolderFailed);
            }

            if (!this.CopyFilePlayer())
            {
                results.Add(DetailedChildJobResult.CopyFilePlayerFailed);
            }

            // All returns true on an empty list, so the loop runs unless folder creation or the
            // player copy added a failure; in that case no recording is attempted.
            if (results.All(r => r == DetailedChildJobResult.Success))
            {
                foreach (var model in this.toExport)
                {
                    // Each recording gets exactly one result entry, and a failure in one does not
                    // stop the next from being tried.
                    try
                    {
                        model.EnsureFileIsUnique();
                        // Resets the progress baseline to this recording's start in UTC, so the
                        // gap between recordings is not counted as exported time.
                        this.lastPos = model.Start.ToUniversalTime();
                        // Notes are written before the download, so a note file can exist for a
                        // recording whose download then fails.
                        this.CreateNoteFile(model);
                        await this.DownloadRecordingAsync(model);
                        // The audit log is posted only after a completed download; if it throws,
                        // the recording is reported as failed and left out of exported.
                        this.AddAuditLog(model);
                        this.exported.Add(model);
                        results.Add(DetailedChildJobResult.Success);
                    }
                    catch (DirectoryNotFoundException dex)
                    {
                        Log.Warn($"Failed export to file '{model.File}'. {dex}");
                        results.Add(DetailedChildJobResult.ExportFailedFileAccessDenied);
                    }
                    catch (AsfWriteException aex)
                    {
                        Log.Warn($"Failed export to file '{model.File}'. {aex}");
                        results.Add(DetailedChildJobResult.ExportFailedWriteException);
                    }
                    catch (MediaException mex)
                    {
                        Log.Warn($"Failed export to file '{model.File}'. {mex}");
                        results.Add(DetailedChildJobResult.ExportFailedMediaException);
                    }
                    catch (CommunicationException cex)
                    {
                        Log.Warn($"Failed export to file '{model.File}'. {cex}");
                        results.Add(DetailedChildJobResult.ExportFailedCommunicationException);
                    }
                    catch (Exception e) when (e.IsNotFatal()) // Or else the task queue dies
                    {
                        Log.Warn($"Failed export to file '{model.File}'. {e}");
                        results.Add(DetailedChildJobResult.ExportFailedUnknown);
                    }
                }
            }

            // The playlist is built only when every setup step and every recording succeeded and
            // the user enabled playlists; with no recordings it is attempted and returns early
            // because exported is empty.
            if (results.All(r => r == DetailedChildJobResult.Success) && this.recordingUserSettings.CreatePlaylist)
            {
                try
                {
                    this.BuildPlaylist();
                }
                catch (Exception e) when (e.IsNotFatal()) // Or else the task queue dies
                {
                    Log.Warn($"Failed to create playlist {e}");
                    // A playlist failure adds its own entry while the recordings themselves stay
                    // marked as successful.
                    results.Add(DetailedChildJobResult.CreatePlaylistFailed);
                }
            }

            #pragma warning disable CS4014
            // Both calls are fire and forget, so ExportAsync can return before the final progress
            // or the result list has reached the server.
            this.ReportClientProgressAsync(this.clientJobHandle, 100).FailOnFaulted();
            this.ReportClientFinishedAsync(this.clientJobHandle, results).FailOnFaulted();
            #pragma warning restore CS4014
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing after the first.
            if (this.isDisposed)
            {
                return;
            }

            if (disposing)
            {
                // Only the client job is released, and only on the managed path; it may be null if
                // StartExportAsync never ran.
                this.clientJob?.Dispose();
            }

            this.isDisposed = true;
        }

        /// <summary>
        /// Copies the file player.
        /// </summary>
        /// <returns><c>true</c> if file player was successfully exported, <c>false</c> otherwise</returns>
        private bool CopyFilePlayer()
        {
            // With the setting off there is nothing to copy, so the step counts as a success.
            if (!this.recordingUserSettings.IncludeFilePlayerInExport)
            {
                return true;
            }

            Log.Info("Start to copy TELVONEX File Player file.");

            var assembly = Assembly.Load("Client");
            // Matches the embedded resource whose name ends with the player file name, ignoring
            // case; First throws when no name matches.
            var resource = assembly.GetManifestResourceNames().First(r => r.EndsWith(this.locations.TelvonexPlayerFileName, StringComparison.OrdinalIgnoreCase));

            var destinationFilePath = Path.Combine(this.recordingUserSettings.ExportVideoPath, this.locations.TelvonexPlayerFileName);
            // An existing player file is kept as is and counts as success, so repeated exports
            // into one folder copy it once.
            if (File.Exists(destinationFilePath))
            {
                return true;
            }

            // Checked before any write so an empty or malformed export path fails the step with a
            // log entry rather than an exception.
            if(FileUtilities.IsInvalidFilePath(destinationFilePath))
            {
                Log.Warn(string.Format(CultureInfo.InvariantCulture, "Unable to copy file since the destination path {0} is empty or contains invalid path characters.", destinationFilePath));
                return false;
            }

            if (string.IsNullOrEmpty(resource))
            {
                Log.Warn(string.Format(CultureInfo.InvariantCulture, "Unable to copy file since the resource path {0} is null or empty", resource));
                return false;
            }

            try
            {
                // OpenWrite would not truncate an existing file, but that case has already
                // returned above, so the file is new here.
                using (var resourceStream = assembly.GetManifestResourceStream(resource))
                using (var fileStream = File.OpenWrite(destinationFilePath))
                {
                    Log.Info("Copying file player binary.");
                    resourceStream.CopyTo(fileStream);
                }

                return true;
            }
            catch (IOException exception) when (exception.HResult == NotEnoughSpaceOnDiskHResult)
            {
                // On a full disk the partly written player file is removed so a broken copy does
                // not satisfy the exists check on the next export.
                CleanUpFile(destinationFilePath);
                Log.Warn("Unable to copy file, IOException " + exception.Message);
                return false;
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log.Warn("Unable to copy file {0}", exception);
                return false;
            }
        }

        /// <summary>
        /// Builds the playlist.
        /// </summary>
        private void BuildPlaylist()
        {
            Log.Info("Building Playlist");
            // Name is the localized playlist word plus the current local date in yyyy-MM-dd form
            // with an .asx extension.
            var playlistName = "{0} {1:yyyy-MM-dd}.asx".FormatUI(Resources.PlayList, DateTime.Now);
            var playlistFile = Path.Combine(this.recordingUserSettings.ExportVideoPath, playlistName);

            // Picks a free name when one from an earlier export on the same day is already
            // present.
            playlistFile = FileUtilities.GetUniqueFileName(playlistFile);

            // Only successfully exported files are listed, in export order.
            var files = this.exported.Select(request => request.File).ToList();
            if (files.Count == 0)
            {
                Log.Info("Playlist was not exported since it was empty");
                return;
            }

            if (FileUtilities.IsInvalidFilePath(playlistFile))
            {
                Log.Warn("Unable to create playlist file since the selected path {0} is empty or contains invalid path characters.".FormatUI(playlistFile));
                return;
            }

            // CreateNew throws if the file appeared after the unique name was chosen; ExportAsync
            // turns that into CreatePlaylistFailed.
            using (Stream stream = new FileStream(playlistFile, FileMode.CreateNew))
            {
                // Relative paths keep the playlist valid when the export folder is moved along
                // with its files.
                AsfPlaylist.CreatePlaylist(stream, playlistName, files, useRelativePath: true);
            }
        }

        private async Task DownloadRecordingAsync(ExportRecordingViewModel recording)
        {
            Log.Info($"Start export to file '{recording.File}'");

            // Without a media server session for this server the method throws, so the caller
            // counts the recording as failed since no file is written.
            if (!this.mediaServerSessionService.TryGetMediaServerSessionEntity(this.serverId, out var mediaServerSessionEntity))
            {
                throw new InvalidOperationException("No media server session exists for the server.");
            }

            // Builds the whole reader to writer chain for this recording before any data is read.
            var filterChainRunner = await this.GetFilterChainRunnerAsync(recording, mediaServerSessionEntity);

            var stopwatch = Stopwatch.StartNew();
            try
            {
                // Uses CancellationToken.None, so once started the download runs to completion or
                // failure.
                await filterChainRunner.ExecuteAsync(CancellationToken.None);
            }
            finally
            {
                // The stopwatch only feeds the completion log; if ExecuteAsync throws, the
                // exception propagates to ExportAsync and no completion line is logged.
                stopwatch.Stop();
            }

            Log.Info("Completed export to file '{0}' in {1}", recording.File, stopwatch.Elapsed.ToString(@"hh\:mm\:ss\.f", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Creates the note file.
        /// </summary>
        /// <param name="model">The model.</param>
        private void CreateNoteFile(ExportRecordingViewModel model)
        {
            // Skips when notes are disabled or the recording has only whitespace notes, so no
            // empty note files are created.
            if (!this.recordingUserSettings.IncludeNotesInExport || string.IsNullOrWhiteSpace(model.Notes))
            {
                return;
            }

            try
            {
                File.WriteAllText(model.NoteFile, model.Notes);
            }
            catch(Exception exception) when (exception.IsNotFatal())
            {
                // Note failures are only logged; the recording can still be reported as a success.
                Log.Warn("Unable to create {0} file: {1}", model.NoteFile, exception);
            }            
        }

        /// <summary>
        /// Adds the audit log.
        /// </summary>
        /// <param name="recording">The recording.</param>
        [SuppressMessage("StyleCop.CSharp.LayoutRules", "SA1502:ElementMustNotBeOnSingleLine", Justification = "Reviewed.")]
        private void AddAuditLog(
            ExportRecordingViewModel recording)
        {
            // Args alternates keys and values, and both times are sent in UTC with invariant
            // formatting so the server sees the same text on every locale.
            var auditLog = new AddLogObject
                                {
                                    TimeStamp = DateTime.UtcNow,
                                    LogType = LogType.ExportGodView,
                                    LoggedObjectId = null,
                                    Args = new object[]
                                               {
                                                   LogKey.CameraName, recording.RecordingModel.Camera.Name,
                                                   LogKey.GodViewExportStartTime, recording.Start.ToUniversalTime().ToString(CultureInfo.InvariantCulture),
                                                   LogKey.GodViewExportEndTime, recording.End.ToUniversalTime().ToString(CultureInfo.InvariantCulture)
                                               }
                                };
            this.auditLogService.PostAuditLog(this.serverId, new List<AddLogObject> { auditLog });
        }
        
        private async Task<FilterChainRunner> GetFilterChainRunnerAsync(ExportRecordingViewModel recording, MediaServerSessionEntity mediaServerSessionEntity)
        {
            // The writer receives export attributes from the recording and user settings plus
            // signature attributes built from the digital signature passed to Initialize.
            var writer = new AsfWriter(
                this.telvonexMediaTypeService,
                recording.File,
                ExportHelper.GetExportAttributes(recording, this.recordingUserSettings),
                ExportHelper.GetAsfSignatureAttributes(this.digitalSignature));

            // Opens the streaming read channel for this recording's time range before the filters
            // are wired to it.
            var dataChannelReader = await this.GetDataChannelReaderAsync(mediaServerSessionEntity, recording);
            ProgressReportingFilter progressFilter;
            // With a session key, frames pass through DecryptionFilter before reaching the writer;
            // without one they go to the writer as they arrive.
            if (mediaServerSessionEntity.EncryptionKey != null)
            {
                progressFilter = new ProgressReportingFilter(new DecryptionFilter(this.encryptionService, writer, mediaServerSessionEntity.EncryptionKey), this.ProgressAction);
            }
            else
            {
                Log.Warn("No encryption is used when exporting");
                progressFilter = new ProgressReportingFilter(writer, this.ProgressAction);
            }

            // Chain order is reader, byte filter thread, deserializer, progress filter, optional
            // decryption, writer.
            var deserializer = new MediaFrameDeserializer()
                                   {
                                       Output = progressFilter
                                   };
            // The reader is both Source and Input of the thread, and the thread runs below normal
            // priority to keep the client responsive.
            var byteFilterThread = new ByteFilterThread(ThreadPriority.BelowNormal)
                                       {
                                           Source = dataChannelReader,
                                           Input = dataChannelReader,
                                           Output = deserializer,
                                           ThreadName = "AsfConversion"
                                       };
            return new FilterChainRunner(byteFilterThread);
        }

        /// <summary>
        /// Called by the progress filter with a frame timestamp.
        /// </summary>
        private void ProgressAction(DateTime dateTime)
        {
            // With a 15 minute total, a point 3 minutes after lastPos adds 3 minutes, giving
            // ceil(3/15*100) = 20; the next point adds only its own gap.
            var timeDiff = dateTime - this.lastPos;
            this.lastPos = dateTime;
            this.progress += timeDiff.Ticks;
            var p = (int)Math.Ceiling((double)this.progress / this.totalRecordingTicks * 100);
            // A point that would send 20.3 rounds up to 21 and is sent after 20; anything still
            // rounding to 20 is skipped, so each sent value is at least one above the last.
            if (p < this.lastSendProgress + 1)
            {
                return;
            }

            // Clamped to 0 to 100 so rounding cannot send a value past the limits.
            this.lastSendProgress = Math.Min(Math.Max(p, 0), 100);
            // Not awaited, so the writer thread is not held up by the report.
            this.ReportClientProgressAsync(this.clientJobHandle, this.lastSendProgress).FailOnFaulted();
        }

        private async Task ReportClientProgressAsync(Guid handle, int p)
        {
            try
            {
                // Only communication failures are caught and logged; any other exception leaves
                // the returned task faulted.
                await this.clientJob.ReportClientProgressAsync(handle, p, CancellationToken.None);
            }
            catch (CommunicationException cex)
            {
                Log.Warn("Failed to report client progress {0}", cex);
            }
        }
        
        [SuppressMessage("StyleCop.CSharp.LayoutRules", "SA1502:ElementMustNotBeOnSingleLine", Justification = "Reviewed.")]
        private async Task ReportClientFinishedAsync(Guid handle, IList<DetailedChildJobResult> results)
        {
            try
            {
                // Each result code is wrapped in an ExportJobDataDto and sent as a list of
                // objects, keeping the order in which the results were added.
                await this.clientJob.ReportClientFinishedAsync(
                    handle, 
                    new ClientPlaceholderResultDto
                        {
                            Results = results.Select(r => new ExportJobDataDto(r) as object).ToList()
                        }, 
                    CancellationToken.None);
            }
            catch (CommunicationException cex)
            {
                Log.Warn("Failed to report client progress {0}", cex);
            }
        }
        
        [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1121:UseBuiltInTypeAlias", Justification = "Reviewed.")]
        private async Task<DataChannelReader> GetDataChannelReaderAsync(MediaServerSessionEntity mediaServerSessionEntity, ExportRecordingViewModel recording)
        {
            var playbackUri = this.GetPlaybackUri(mediaServerSessionEntity, recording);
            var readChannel = await this.mediaStreamingService.GetReadChannelAsync(this.serverId, playbackUri, CancellationToken.None);
            // The cast throws InvalidCastException if the service returns a channel that is not an
            // IExtendedDataChannel.
            return new DataChannelReader((IExtendedDataChannel)readChannel);
        }

        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1611:ElementParametersMustBeDocumented", Justification = "Reviewed.")]
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1615:ElementReturnValueMustBeDocumented", Justification = "Reviewed.")]
        private Uri GetPlaybackUri(MediaServerSessionEntity mediaServerSessionEntity, ExportRecordingViewModel recording)
        {
            // Requests this recording's camera, quality and time range over the current media
            // server session; Camera.Id.Value throws if the camera has no id.
            return this.mediaStreamUriService.GetExportPlaybackUri(new PlaybackRequest(
                this.serverId,
                recording.RecordingModel.Camera.Id.Value,
                ConvertToRequestedQualityLevel(recording.RecordingModel.QualityLevel),
                false,
                recording.Start,
                recording.End,
                mediaServerSessionEntity));
        }

        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1611:ElementParametersMustBeDocumented", Justification = "Reviewed.")]
        private static void CleanUpFile(string filePath)
        {
            try
            {
                // Delete errors are logged and swallowed because this runs inside a catch that
                // already returns a failure.
                File.Delete(filePath);
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log.Warn($"Failed to delete file {filePath}");
            }
        }

        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1611:ElementParametersMustBeDocumented", Justification = "Reviewed.")]
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1615:ElementReturnValueMustBeDocumented", Justification = "Reviewed.")]
        private static RequestedQualityLevel ConvertToRequestedQualityLevel(QualityLevel qualityLevel)
        {
            // Maps each client quality level one to one onto the requested level of the same name;
            // any other value ends in the exception from Asserter.FailException.
            switch (qualityLevel)
            {
                case QualityLevel.HighestAvailable:
                    return RequestedQualityLevel.HighestAvailable;
                case QualityLevel.High:
                    return RequestedQualityLevel.High;
                case QualityLevel.Medium:
                    return RequestedQualityLevel.Medium;
                case QualityLevel.Low:
                    return RequestedQualityLevel.Low;
                case QualityLevel.External:
                    return RequestedQualityLevel.External;
                default:
                    throw Asserter.FailException();
            }
        }
    }
}
