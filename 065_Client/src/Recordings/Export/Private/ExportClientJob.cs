/*
 * Exports a list of recordings from one server into local files, optionally packed into a zip, and
 * reports progress and per-recording results to a server-side long-running job. Initialize copies
 * the user's export settings, StartExportAsync creates and starts the root job and registers the
 * client download job, and only then can ExportAsync run. ExportAsync waits for the job, streams
 * each recording over HTTP through a filter chain that may decrypt frames and writes an ASF file,
 * and adds a note file, an audit entry and telemetry for each one. Afterwards it may copy an
 * embedded player, write a playlist and zip the temporary folder. Progress is shared state: media
 * time drives 0 up to exportProgressWeight, and zip entries drive the rest up to 100.
 */
using CA.Core.FileSystem;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.ServerClientConnection;
using AcsCore.AsfExport;
using AcsCore.MediaStreaming;
using AcsCore.Transcoding;
using CA.Core.ApplicationSettings;
using CA.Core.IO;
using CA.Core.Properties;
using CA.Core.Security.Cryptography;
using CA.Core.Telemetering;
using Client.Application.Tasks;
using Client.Common.AuditLogging;
using Client.Common.MediaStreaming;
using Client.Properties;
using Client.Recordings.Data;
using Client.Views.Navigation.Playback.Settings;
using Ionic.Zip;
using Newtonsoft.Json;
using WindowsClientApi.Common.LogHandling.Dtos;
using WindowsClientApi.Common.LongRunning;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Streaming;
using WindowsClientApi.Streaming.Export;
using WindowsClientApi.Video;
using WindowsClientApi.Video.Recording;
using QualityLevel = WindowsClientApi.Streaming.MediaStreaming.QualityLevel;
using Telvonex.ClientCommunication.Servers;

namespace Client.Recordings.Export.Private
{
    internal class ExportClientJob : IExportClientJob, IDisposable
    {
        /// <summary>
        /// Compared with IOException.HResult in CopyFilePlayer, so that only this failure deletes
        /// the partly written player file before returning false.
        /// </summary>
        private const int NotEnoughSpaceOnDiskHResult = unchecked((int)0x80070070); // 0x80070070 ERROR_DISK_FULL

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
        /// Called once in StartExportAsync with the server and the root job handle, and the result
        /// is kept in clientJob.
        /// </summary>
        private readonly Func<ServerId, Guid, IClientJob> clientJobProvider;
        private ServerId serverId;
        /// <summary>
        /// Each entry needs an End value: ExportAsync, AddAuditLog and GetPlaybackUri all read it
        /// as a non-null DateTime.
        /// </summary>
        private IReadOnlyList<ExportRequestModel> toExport;
        private bool isZipping;
        private string exportVideoPath;
        private bool createPlaylist;
        private bool includeNotes;
        private bool includeAudio;
        private bool includeFilePlayer;
        private string digitalSignature;
        private string zipPassword;
        private IClientJob clientJob;
        private Guid clientJobHandle;
        private Guid rootJobHandle;
        private bool isDisposed;
        /// <summary>
        /// Sum of all recording durations in ticks, and the denominator of ProgressAction.
        /// </summary>
        private long totalRecordingTicks;
        /// <summary>
        /// Media ticks accumulated across all recordings so far, so the overall percentage keeps
        /// rising from one file to the next.
        /// </summary>
        private long progress;
        /// <summary>
        /// Last percentage sent; both progress handlers send only when the new value is at least
        /// one point higher.
        /// </summary>
        private int lastSendProgress;
        /// <summary>
        /// Last media timestamp seen. It is reset to the recording start before each download, so
        /// the first difference covers only that recording.
        /// </summary>
        private DateTime lastPos;
        private string exportFolderName;
        private string exportRootPath;
        /// <summary>
        /// Part of the 0–100 range given to downloading: 80 when zipping, which leaves 20 for zip
        /// saving, otherwise 100.
        /// </summary>
        private int exportProgressWeight;
        /// <summary>
        /// Holds only recordings that were downloaded and audited without error; BuildPlaylist
        /// lists exactly these files.
        /// </summary>
        private readonly IList<ExportRequestModel> exported = new List<ExportRequestModel>();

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
            IAesEncryptionService encryptionService)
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
        }

        /// <inheritdoc />
        public void Initialize(ServerId id, IReadOnlyList<ExportRequestModel> recordings, string signature, string password)
        {
            serverId = id;
            toExport = recordings;
            digitalSignature = signature;
            zipPassword = password;
            // Made once per run and reused for the export folder, the temp folder, the zip name
            // and telemetry, so all of them share one timestamp.
            exportFolderName = $"Export_{PathUtilities.GetSafeDateTimeString(DateTime.Now)}".I();
            // The settings are copied here, so a later change to the user settings does not affect
            // an export that is already running.
            isZipping = recordingUserSettings.ExportToZip;
            exportVideoPath = recordingUserSettings.ExportVideoPath;
            createPlaylist = recordingUserSettings.CreatePlaylist;
            includeNotes = recordingUserSettings.IncludeNotesInExport;
            includeAudio = recordingUserSettings.IncludeAudioInExport;
            includeFilePlayer = recordingUserSettings.IncludeFilePlayerInExport;
        }

        /// <inheritdoc />
        public async Task StartExportAsync(CancellationToken ct)
        {
            // The handle carries two ids: the root job that the server runs, and the client
            // download job under it that this class reports to.
            var handle = await exportFacade.CreateExportRecordingsJobAsync(serverId, ct);
            rootJobHandle = handle.RootJobHandle;
            clientJobHandle = handle.ClientDownloadJobHandle;
            clientJob = clientJobProvider.Invoke(serverId, rootJobHandle);
            // Must happen before ExportAsync, which waits on this handle through clientJob.
            clientJob.Register(clientJobHandle);
            await longRunningFacade.StartRootJobAsync(serverId, handle.RootJobHandle, ct);
        }

        /// <inheritdoc />
        public async Task ExportAsync(CancellationToken ct)
        {
            // Wait for the job to be started
            await clientJob.WaitForStartAsync(clientJobHandle);

            // Report current progress
            lastSendProgress = 0;
            // Not awaited. ReportClientProgressAsync catches and logs CommunicationException
            // itself.
            ReportClientProgressAsync(clientJobHandle, 0).FailOnFaulted();

            // For example, recordings of 10 and 20 minutes give a total of 30 minutes in ticks,
            // and ProgressAction divides by this.
            totalRecordingTicks = toExport.Sum(e => ((DateTime)e.End).Ticks - e.Start.Ticks);

            var results = new List<DetailedChildJobResult>();
            try
            {
                // When zipping, files go into "<folder>_temp" under the export path, and that
                // folder is later zipped to "<folder>.zip" beside it. Otherwise files go straight
                // into "<folder>".
                if (isZipping)
                {
                    exportProgressWeight = 80;
                    exportRootPath = Path.Combine(exportVideoPath, $"{exportFolderName}_temp".I());
                    try
                    {
                        Directory.CreateDirectory(exportVideoPath);
                    }
                    catch (Exception e) when (e.IsNotFatal())
                    {
                        Log.Warn($"Failed to create folder '{exportVideoPath}'. {e}");
                        results.Add(DetailedChildJobResult.UnableToZip);
                        // Returning inside the try still runs the finally block, so the job is
                        // reported finished with this single result.
                        return;
                    }
                }
                else
                {
                    exportProgressWeight = 100;
                    exportRootPath = Path.Combine(exportVideoPath, exportFolderName);
                }

                try
                {
                    // CreateDirectory also creates missing parent folders, so in the non-zip case
                    // the export path itself is created here.
                    Directory.CreateDirectory(exportRootPath);
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Warn($"Failed to create folder '{exportRootPath}'. {e}");
                    results.Add(DetailedChildJobResult.UnableToZip);
                    return;
                }

                // Export recordings
                foreach (var model in toExport)
                {
                    // Each recording gets its own result and failures do not stop the loop.
                    // Cancellation is the exception: it breaks out and adds no result for that
                    // recording.
                    DetailedChildJobResult result = DetailedChildJobResult.Ok;
                    try
                    {
                        // Fixes the target path under the export root before anything is written.
                        // The catch blocks below log model.File.
                        model.SetUniqueFilePath(exportRootPath);
                        // Converted to UTC so that the first frame timestamp given to
                        // ProgressAction is compared on the same basis.
                        lastPos = ((DateTime)model.Start).ToUniversalTime();
                        // The note is written before the download, so a failed download can leave
                        // a note file with no video beside it.
                        CreateNoteFile(model);
                        await DownloadRecordingAsync(model, ct);
                        // An exception from posting the audit entry lands in the catches below, so
                        // the recording stays out of exported even though its file is already
                        // written.
                        AddAuditLog(model);
                        exported.Add(model);
                    }
                    catch (OperationCanceledException)
                    {
                        Log.Info("Export of recordings canceled");
                        break;
                    }
                    catch (DirectoryNotFoundException e)
                    {
                        // DirectoryNotFoundException derives from IOException, so this catch must
                        // stay above the IOException one, or it would be reported as IOException.
                        Log.Warn($"Failed export to file '{model.File}'. {e}");
                        result = DetailedChildJobResult.RecordingDownloadFailed;
                    }
                    catch (AsfWriteException e)
                    {
                        Log.Warn($"Failed export to file '{model.File}'. {e}");
                        result = DetailedChildJobResult.AsfWriteFailed;
                    }
                    catch (EndOfMediaException e)
                    {
                        Log.Warn($"Failed export to file '{model.File}'. {e}");
                        result = DetailedChildJobResult.EndOfMedia;
                    }
                    catch (MediaException e)
                    {
                        Log.Warn($"Failed export to file '{model.File}'. {e}");
                        result = DetailedChildJobResult.MediaException;
                    }
                    catch (CommunicationException e)
                    {
                        Log.Warn($"Failed export to file '{model.File}'. {e}");
                        result = DetailedChildJobResult.ExportFailed;
                    }
                    catch (IOException e)
                    {
                        Log.Warn($"Failed export to file '{model.File}'. {e}");
                        result = DetailedChildJobResult.IOException;
                    }
                    catch (Exception e) when (e.IsNotFatal())
                    {
                        Log.Warn($"Failed export to file '{model.File}'. {e}");
                        result = DetailedChildJobResult.DownloadFailed;
                    }
                    // results therefore holds one entry per recording attempted, followed by
                    // entries for the player, playlist and zip steps.
                    results.Add(result);

                    // Telemetry is sent for failed recordings as well, carrying the result code.
                    SendExportTelemetry(model, result);
                }

                // Copy TELVONEX file player 
                if (!CopyFilePlayer())
                {
                    // File player failed
                    results.Add(DetailedChildJobResult.UnableToCopyTelvonexFilePlayer);
                }

                // A playlist is written only when every result so far is Ok, including the player
                // copy. One failed recording skips it without adding any result.
                if (results.All(r => r == DetailedChildJobResult.Ok) && createPlaylist)
                {
                    try
                    {
                        BuildPlaylist();
                    }
                    catch (Exception e) when (e.IsNotFatal())
                    {
                        // Failed to create playlist
                        Log.Warn($"Failed to create playlist {e}");
                        results.Add(DetailedChildJobResult.PlaylistFailed);
                    }
                }

                // The zip is made when at least one result is Ok. For example, with two of three
                // recordings failed the remaining file is still zipped; with all failed, the temp
                // folder is left unzipped.
                if (isZipping && results.Any(r => r == DetailedChildJobResult.Ok))
                {
                    var zipFilePath = Path.Combine(exportVideoPath, $"{exportFolderName}.zip".I());
                    using (var zip = new ZipFile())
                    {
                        try
                        {
                            Log.Info("Start to zipping export files");
                            zip.SaveProgress += ZipOnSaveProgress;
                            // Zip64 is used only when the archive size or entry count needs it.
                            zip.UseZip64WhenSaving = Zip64Option.AsNecessary;
                            if (!String.IsNullOrEmpty(zipPassword))
                            {
                                Log.Info("Adding password protection to the zip file");
                                zip.Encryption = EncryptionAlgorithm.PkzipWeak;
                                zip.Password = zipPassword;
                            }
                            // The empty directory-in-archive argument puts the folder's contents
                            // at the zip root instead of under the temp folder name.
                            zip.AddDirectory(exportRootPath, string.Empty);
                            zip.Save(zipFilePath);
                            // The temp folder is deleted only after Save returns. If Save throws,
                            // the folder and its files stay and ZipFailed is added.
                            await CleanUpTempFolderAsync(exportRootPath);
                        }
                        catch (Exception e) when (e.IsNotFatal())
                        {
                            Log.Warn($"Failed to create zip file {zipFilePath}: {e}");
                            results.Add(DetailedChildJobResult.ZipFailed);
                        }
                        finally
                        {
                            // The handler is removed even when saving fails, so the zip object
                            // does not keep a reference to this job.
                            zip.SaveProgress -= ZipOnSaveProgress;
                        }
                    }
                }

                Log.Info("Export of recordings completed");
            }
            finally
            {
                // Runs on every exit path, including early returns and cancellation, so the job
                // always ends at 100 with whatever results were collected.
                ReportClientProgressAsync(clientJobHandle, 100).FailOnFaulted();
                ReportClientFinishedAsync(clientJobHandle, results).FailOnFaulted();
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Override Dispose
        /// </summary>
        /// <param name="disposing">Indicate if this is a call from Dispose (true) or finalizer (false)</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing after the first.
            if (isDisposed)
            {
                return;
            }

            if (disposing)
            {
                // Dispose managed resources here...
                clientJob?.Dispose();
            }
            isDisposed = true;
        }

        private void SendExportTelemetry(ExportRequestModel model, DetailedChildJobResult result)
        {
            // Sends one record per recording with the export-wide options (zip, password set,
            // signature set, playlist, player) and the clip's own settings and result.
            ExportTelemetryHelper.SendExportClipTelemetry(
                exportFolderName,
                model.File,
                false,
                includeFilePlayer,
                isZipping,
                !String.IsNullOrEmpty(zipPassword),
                !String.IsNullOrEmpty(digitalSignature),
                createPlaylist,
                model.Notes.Any(),
                model.IsAudioEnabled,
                model.Duration,
                model.QualityLevel,
                model.IsVideoRedacted,
                (int)model.VideoBackground,
                model.Masks.Select(m => (int)m.Background),
                model.TranscodingVideoEncodingFormat.ToString(),
                result);
        }

        private bool CopyFilePlayer()
        {
            // When the player was not requested this counts as success, so ExportAsync adds no
            // failure.
            if (!includeFilePlayer)
            {
                return true;
            }

            // Log event to show that File Player export was requested
            Log.Info("Start to copy TELVONEX File Player file.");

            var exportAssembly = Assembly.Load("Client");

            // Picks the first embedded resource whose name ends with the player file name,
            // ignoring case. First throws when no resource matches.
            var resourceStreamPath = exportAssembly.GetManifestResourceNames().First(resource => resource.EndsWith(locations.TelvonexPlayerFileName, StringComparison.OrdinalIgnoreCase));

            // Check if File Player already exists in the destination folder and don't copy it again if it does.
            var telvonexPlayerDestinationPath = Path.Combine(exportRootPath, locations.TelvonexPlayerFileName);

            // A player already present in the export root is kept and counted as success; it is
            // never overwritten.
            if (File.Exists(telvonexPlayerDestinationPath))
            {
                return true;
            }

            if (!FileUtilities.IsValidFilePath(telvonexPlayerDestinationPath))
            {
                Log.Warn(string.Format(CultureInfo.InvariantCulture, "Unable to copy file since the destination path {0} is empty or contains invalid path characters.", telvonexPlayerDestinationPath));
                return false;
            }

            if (string.IsNullOrEmpty(resourceStreamPath))
            {
                Log.Warn(string.Format(CultureInfo.InvariantCulture, "Unable to copy file since the resource path {0} is null or empty", resourceStreamPath));
                return false;
            }

            try
            {
                using (var resourceStream = exportAssembly.GetManifestResourceStream(resourceStreamPath))
                using (var fileStream = File.OpenWrite(telvonexPlayerDestinationPath))
                {
                    Log.Info("Copying file player binary.");
                    // Copies the embedded resource byte for byte into the new file in the export
                    // root.
                    resourceStream.CopyTo(fileStream);
                }

                return true;
            }
            catch (IOException exception) when (exception.HResult == NotEnoughSpaceOnDiskHResult)
            {
                // Only the full-disk case deletes the partial file. Any other failure leaves
                // whatever was written.
                CleanUpFile(telvonexPlayerDestinationPath);
                Log.Warn("Unable to copy file, IOException " + exception.Message);
                return false;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn("Unable to copy file {0}", e);
                return false;
            }
        }

        private void BuildPlaylist()
        {
            Log.Info("Building Playlist");
            // Built from the localized playlist word and today's date as yyyy-MM-dd. The same text
            // is also passed as the playlist title.
            var title = "{0} {1:yyyy-MM-dd}.asx".FormatUI(Resources.PlayList, DateTime.Now);
            var playlistPath = Path.Combine(exportRootPath, title);
            // GetUniqueFileName avoids an existing file. FileMode.CreateNew below still throws if
            // the name is taken in between, and ExportAsync turns that into PlaylistFailed.
            playlistPath = FileUtilities.GetUniqueFileName(playlistPath);
            var filePaths = exported.Select(request => request.File).ToList();

            // With nothing exported no file is written, and this is not counted as a failure.
            if (filePaths.Count == 0)
            {
                Log.Info("Playlist was not exported since it was empty");
                return;
            }

            if (!FileUtilities.IsValidFilePath(playlistPath))
            {
                Log.Warn("Unable to create playlist file since the selected path {0} is empty or contains invalid path characters.".FormatUI(playlistPath));
                return;
            }

            using (Stream stream = new FileStream(playlistPath, FileMode.CreateNew))
            {
                AsfPlaylist.CreatePlaylist(stream, title, filePaths, true);
            }
        }

        private async Task DownloadRecordingAsync(ExportRequestModel recording, CancellationToken ct)
        {
            MediaServerSessionEntity mediaServerSessionEntity;
            // Without a session this throws, and the general catch in ExportAsync records the
            // recording as DownloadFailed.
            if (!this.mediaServerSessionService.TryGetMediaServerSessionEntity(this.serverId, out mediaServerSessionEntity))
            {
                throw new InvalidOperationException("No media server session is available for the server.");
            }

            TranscodingConfiguration encodingConfiguration = ExportHelper.GetTranscodingConfiguration(recording);

            // The transcoding settings for this recording are sent as the JSON body of the POST.
            string exportRequest = JsonConvert.SerializeObject(encodingConfiguration);

            var exportUri = this.GetPlaybackUri(mediaServerSessionEntity, recording);
            var httpRequest = new HttpRequestMessage(HttpMethod.Post, exportUri) { Content = new StringContent(exportRequest) };

            // ResponseHeadersRead returns as soon as the headers arrive, so the body is streamed
            // into the filter chain rather than buffered whole in memory.
            using (var client = new HttpClient())
            using (var response = await client.SendAsync(httpRequest, HttpCompletionOption.ResponseHeadersRead, ct))
            using (var contentStream = await response.Content.ReadAsStreamAsync())
            {
                // The session's encryption key decides the chain: a null key means frames are
                // written without decryption.
                await MeasureDownloadRecordingAsync(recording, contentStream, mediaServerSessionEntity.EncryptionKey, ct);
            }
        }

        private async Task MeasureDownloadRecordingAsync(ExportRequestModel recording, Stream contentStream, EncryptionKey encryptionKey, CancellationToken ct)
        {
            Log.Info($"Start export to file '{recording.File}'");

            // Timing is used only for the completion log. An exception skips that log but still
            // stops the timer.
            var timer = Stopwatch.StartNew();
            try
            {
                await DownloadRecordingAsync(recording, contentStream, encryptionKey, ct);
            }
            finally
            {
                timer.Stop();
            }

            Log.Info("Completed export to file '{0}' in {1}", recording.File, timer.Elapsed.ToString(@"hh\:mm\:ss\.f", CultureInfo.InvariantCulture));
        }

        private async Task DownloadRecordingAsync(ExportRequestModel recording, Stream contentStream, EncryptionKey encryptionKey, CancellationToken ct)
        {
            // Data flows from the HTTP stream through a 64 KiB buffering reader and the frame
            // reader, then through decryption if any, the progress filter and the
            // H264-to-WmvVideo8 converter, into the ASF writer at recording.File.
            var sourceReadFilter = new SourceReadFilter(contentStream.Read);
            var frameReader = new MediaFrameStreamReader
            {
                Input = new BufferingDataSpanReader(64 * 1024)
                {
                    Input = sourceReadFilter
                }
            };

            var fileConverter = new MediaTypeConversionFilter(
                DirectShowMediaSubtype.H264,
                DirectShowMediaSubtype.WmvVideo8)
            {
                Output = new AsfWriter(
                    telvonexMediaTypeService,
                    recording.File,
                    ExportHelper.GetExportAttributes(recording, includeNotes, includeAudio),
                    ExportHelper.GetAsfSignatureAttributes(digitalSignature))
            };

            ProgressReportingFilter progressFilter;
            // With a key, frames pass through decryption before conversion. Without one they go
            // straight to the converter and a warning is logged.
            if (encryptionKey != null)
            {
                var decryptionFilter = new MediaFrameDecryptionFilter(this.encryptionService, encryptionKey)
                {
                    Output = fileConverter
                };
                progressFilter = new ProgressReportingFilter(
                    decryptionFilter,
                    ProgressAction);
            }
            else
            {
                Log.Warn("No encryption is used when exporting");
                progressFilter = new ProgressReportingFilter(
                    fileConverter,
                    ProgressAction);
            }

            // The filter thread runs at below-normal priority. The runner's await completes when
            // the chain ends or ct is cancelled, and failures surface to ExportAsync's catches.
            var decodeThread = new MediaFrameFilterThread(ThreadPriority.BelowNormal)
            {
                Source = sourceReadFilter,
                Input = frameReader,
                Output = progressFilter,
                ThreadName = "AsfConversion"
            };

            IFilterThread outputFilter = decodeThread;

            var runner = new FilterChainRunner(outputFilter);
            await runner.ExecuteAsync(ct);
        }

        private void CreateNoteFile(ExportRequestModel model)
        {
            // Nothing is written when notes are excluded or the note is empty or whitespace.
            if (!includeNotes || String.IsNullOrWhiteSpace(model.Notes))
            {
                return;
            }

            try
            {
                // WriteAllText overwrites an existing file. A failure is only logged and does not
                // change the recording's result.
                File.WriteAllText(model.NoteFile, model.Notes);
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log.Warn("Unable to create {0} file: {1}", model.NoteFile, exception);
            }
        }

        private void AddAuditLog(ExportRequestModel recording)
        {
            Asserter.Requires(!String.IsNullOrEmpty(recording.Camera.Name));

            // Args alternate key and value. The times are converted to UTC and formatted with the
            // invariant culture, so the entries do not depend on the client's locale.
            var args = new AddLogObject
            {
                TimeStamp = DateTime.UtcNow,
                DetailedLogType = DetailedLogType.ExportedRecording,
                LogCategoryType = LogCategoryType.Recording,
                Args = new object []
                {
                    LogKey.Device,
                    recording.Camera.Name,
                    LogKey.RecordingStart,
                    recording.Start.ToUniversalTime().ToString(CultureInfo.InvariantCulture),
                    LogKey.RecordingEnd,
                    recording.End.Value.ToUniversalTime().ToString(CultureInfo.InvariantCulture),
                    LogKey.IsVideoRedacted,
                    recording.IsVideoRedacted.ToString(CultureInfo.InvariantCulture)
                }
            };

            auditLogService.PostAuditLog(serverId, new List<AddLogObject> { args });
        }

        private void ProgressAction(DateTime dateTime)
        {
            // A timestamp earlier than lastPos gives a negative difference, which lowers progress;
            // nothing is sent until it rises again past lastSendProgress.
            var diff = dateTime - lastPos;
            lastPos = dateTime;
            progress += diff.Ticks;
            // For example, with a 30-minute total and weight 80, after 6 minutes of media 6/30·80
            // = 16, so 16 is sent if the last value sent was 15 or lower.
            var currentProgress = (int)Math.Ceiling((double)progress / totalRecordingTicks * exportProgressWeight);
            if (currentProgress >= lastSendProgress + 1)
            {
                // Clamped to 0..exportProgressWeight, so timestamps beyond a recording's end never
                // push download progress into the zip share.
                lastSendProgress = Math.Min(Math.Max(currentProgress, 0), exportProgressWeight);
                ReportClientProgressAsync(clientJobHandle, lastSendProgress).FailOnFaulted();
            }
        }

        private void ZipOnSaveProgress(object sender, SaveProgressEventArgs e)
        {
            // For example, with weight 80 the zip share is 20; with 5 of 10 entries saved,
            // ceil(0.5·20)+80 = 90.
            var zipWeight = 100 - exportProgressWeight;
            var saveProgress = (double)e.EntriesSaved / e.EntriesTotal;
            var currentProgress = (int)Math.Ceiling(saveProgress * zipWeight) + exportProgressWeight;
            if (currentProgress >= lastSendProgress + 1)
            {
                lastSendProgress = Math.Min(Math.Max(currentProgress, 0), 100);
                ReportClientProgressAsync(clientJobHandle, lastSendProgress).FailOnFaulted();
            }
        }

        private async Task ReportClientProgressAsync(Guid handle, int p)
        {
            try
            {
                // CancellationToken.None lets reports still go out after the export was cancelled.
                // Only CommunicationException is caught; other exceptions fault the returned task.
                await clientJob.ReportClientProgressAsync(handle, p, CancellationToken.None);
            }
            catch (CommunicationException e)
            {
                Log.Warn("Failed to report client progress {0}", e);
            }
        }

        private async Task ReportClientFinishedAsync(Guid handle, IList<DetailedChildJobResult> results)
        {
            try
            {
                // Each result is wrapped in an ExportJobDataDto and stored as an object in the
                // Results list.
                await clientJob.ReportClientFinishedAsync(handle, new ClientPlaceholderResultDto { Results = results.Select(r => new ExportJobDataDto(r)).Cast<Object>().ToList() }, CancellationToken.None);
            }
            catch (CommunicationException e)
            {
                Log.Warn("Failed to report client progress {0}", e);
            }
        }

        private Uri GetPlaybackUri(MediaServerSessionEntity mediaServerSessionEntity, ExportRequestModel recording)
        {
            // The stored quality is cast to the streaming QualityLevel and mapped to
            // RequestedQualityLevel. End.Value throws when End is null.
            return this.mediaStreamUriService.GetExportPlaybackUri(new PlaybackRequest(this.serverId, (int)recording.Camera.Id, ConvertToRequestedQualityLevel((QualityLevel)recording.QualityLevel), false, recording.Start, recording.End.Value, mediaServerSessionEntity));
        }

        private static async Task CleanUpTempFolderAsync(string path)
        {
            Log.Info($"Cleaning up temp folder {path}");

            Exception lastException = null;
            try
            {
                // Resets the folder's attributes before deleting it. A failure here is only logged
                // at debug level and the delete is tried anyway.
                File.SetAttributes(path, FileAttributes.Normal);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Debug($"Failed to reset file privileges {path}: {e.Message}");
            }

            // Up to 10 attempts about 50 ms apart, so roughly half a second. A success clears
            // lastException, and the warning below appears only when every attempt failed.
            for (var i = 0; i < 10; i++)
            {
                try
                {
                    Directory.Delete(path, true);
                    Log.Debug($"Cleaning up temp folder {path} succeeded");
                    lastException = null;
                    break;
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    lastException = e;
                }
                Log.Debug($"Cleaning up temp folder {path} failed, retry count {i}");
                await Task.Delay(50);
            }

            if (lastException != null)
            {
                Log.Warn($"Failed to delete temp folder {path}: {lastException}");
            }
        }

        private static void CleanUpFile(string filePath)
        {
            try
            {
                // File.Delete does not throw for a missing file. Other failures are only logged,
                // since this runs inside an error path.
                File.Delete(filePath);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to delete file {filePath}");
            }
        }

        /// <summary>
        /// Maps each member by name to the matching RequestedQualityLevel. Any other value throws
        /// the exception returned by Asserter.FailException.
        /// </summary>
        private static RequestedQualityLevel ConvertToRequestedQualityLevel(QualityLevel qualityLevel)
        {
            switch (qualityLevel)
            {
                case QualityLevel.High:
                    return RequestedQualityLevel.High;
                case QualityLevel.Medium:
                    return RequestedQualityLevel.Medium;
                case QualityLevel.Low:
                    return RequestedQualityLevel.Low;
                case QualityLevel.External:
                    return RequestedQualityLevel.External;
                case QualityLevel.HighestAvailable:
                    return RequestedQualityLevel.HighestAvailable;
                default:
                    throw Asserter.FailException();
            }
        }
    }
}
