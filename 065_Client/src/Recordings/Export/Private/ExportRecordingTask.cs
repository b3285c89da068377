/*
 * Exports recordings and snapshots from one or more servers into a folder, optionally packing that
 * folder into a zip with a password, and reports progress, messages and per-server results to the
 * base task. Initialize copies the user's export settings into fields and must run before
 * PerformTaskAsync, which reads them to create the target folder, then starts one
 * ExportRecordingsFromServerAsync per server and awaits them together. Each server task works
 * through its requests in order, writing snapshots straight from their bytes and streaming videos
 * over HTTP into RecordingDownload, and adds one outcome per request to that server's
 * ExportResultDto. After every server finishes, the file player, playlist and zip steps run over
 * the shared root folder. The list of exported paths is filled by the concurrent server tasks
 * under a lock.
 */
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
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;

using Client;
using Client.Application.Jobs;
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.MediaStreaming;
using Client.Recordings.VideoRedaction;
using Client.Views.Tab.Playback.Settings;
using CA.Core.ApplicationSettings;
using CA.Core.FileSystem;
using CA.Core.FeatureToggling;
using CA.Core.Security.Cryptography;
using CA.Core.Telemetering;

using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;

using Newtonsoft.Json;

using AcsCore.Export;
using AcsCore.Transcoding;

using WindowsClientApi.Common.Jobs;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;

using CA.Core.Properties;
using Client.Management.ExportImport.Internal.Export;


using static Telvonex.Core.Text.Txt;
namespace Client.Recordings.Export.Private
{
    /// <summary>
    /// Keeps one export run's settings and paths in mutable fields that every helper reads, so the
    /// fields set by Initialize and PerformTaskAsync describe a single export.
    /// </summary>
    internal class ExportRecordingTask : ClientTaskBase<ExportRecordingJobParameterDto, ExportRecordingClientTaskResultDto>
    {
        private readonly IAesEncryptionService encryptionService;
        private readonly ICameraCacheService cameraCacheService;
        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
        private readonly IMediaServerSessionService mediaServerSessionService;
        private readonly IMediaStreamUriService mediaStreamUriService;
        private readonly ILocations locations;
        private readonly IServerInformationService serverInformationService;
        private readonly IRecordingUserSettings recordingUserSettings;
        private readonly IFilterThreadRunnerService filterThreadRunnerService;

        /// <summary>
        /// Compared with IOException.HResult in CopyFilePlayer to tell a full disk apart from other
        /// I/O errors; only that case deletes the partly written player file.
        /// </summary>
        private const int NotEnoughSpaceOnDiskHResult = -2147024784;

        /// <summary>
        /// Full paths of videos whose download finished, filled by concurrent server tasks and read
        /// by BuildPlaylist; snapshots are never added.
        /// </summary>
        private readonly List<string> exported = new List<string>();

        /// <summary>
        /// When true, files are gathered in a temp folder that is zipped and then deleted; when
        /// false, exportRootPath is the final folder.
        /// </summary>
        private bool isZipping;
        private string exportVideoPath;
        private bool createPlaylist;
        private bool includeNotes;
        private bool includeJsonMetadata;
        private bool includeFilePlayer;
        private bool shouldAddServerName;
        private bool appendCameraNameAndTimeStamp;
        private string digitalSignature;
        private string zipPassword;
        /// <summary>
        /// Base name of the export folder or zip, always ending in a safe date-time string added by
        /// Initialize.
        /// </summary>
        private string exportFolderName;
        /// <summary>
        /// Folder that receives every exported file, set in PerformTaskAsync to the final folder
        /// or, when zipping, to the folder with the _temp suffix.
        /// </summary>
        private string exportRootPath;
        /// <summary>
        /// Safe form of the user-given folder name, used as the base file name of each recording;
        /// stays null when no name is given, which switches naming to camera name plus start time.
        /// </summary>
        private string fileNamesOfExportedRecordings;
        /// <summary>
        /// Share of overall progress given to downloading: 0.8 when zipping, leaving 0.2 for
        /// compression, otherwise 1.
        /// </summary>
        private double exportProgressWeight;

        /// <summary>
        /// Stores the services only; export settings come later from Initialize, and the base
        /// receives a new Guid together with the servers the export spans.
        /// </summary>
        public ExportRecordingTask(
            ILocations locations,
            IServerInformationService serverInformationService,
            IRecordingUserSettings recordingUserSettings,
            IMediaStreamUriService mediaStreamUriService,
            IMediaServerSessionService mediaServerSessionService,
            ITelvonexMediaTypeService telvonexMediaTypeService,
            IAesEncryptionService encryptionService,
            IFilterThreadRunnerService filterThreadRunnerService,
            ICameraCacheService cameraCacheService,
            ServerId[] serverIds) : base(
                Guid.NewGuid(),
                serverIds)
        {
            this.locations = locations;
            this.serverInformationService = serverInformationService;
            this.recordingUserSettings = recordingUserSettings;
            this.mediaStreamUriService = mediaStreamUriService;
            this.mediaServerSessionService = mediaServerSessionService;
            this.telvonexMediaTypeService = telvonexMediaTypeService;
            this.encryptionService = encryptionService;
            this.filterThreadRunnerService = filterThreadRunnerService;
            this.cameraCacheService = cameraCacheService;
        }

        /// <summary>
        /// Must run before PerformTaskAsync, which reads every field set here. With no folder name
        /// the folder becomes Export_ followed by the safe current date-time; with a name it
        /// becomes the safe form of that name, an underscore and the date-time, and the safe name
        /// alone is also kept as the recordings' base file name.
        /// </summary>
        public void Initialize(string signature, string password, string nameOfExportFolder, bool appendCameraNameAndTimeStamp)
        {
            this.digitalSignature = signature;
            this.zipPassword = password;
            this.appendCameraNameAndTimeStamp = appendCameraNameAndTimeStamp;

            if (string.IsNullOrEmpty(nameOfExportFolder))
            {
                this.exportFolderName = I($"Export_{CA.Core.IO.PathUtilities.GetSafeDateTimeString(DateTime.Now)}");
            }
            else
            {
                var sourceDirectory = CA.Core.IO.PathUtilities.GetSafeFileName(nameOfExportFolder);
                this.fileNamesOfExportedRecordings = sourceDirectory;
                this.exportFolderName = I($"{sourceDirectory}_{CA.Core.IO.PathUtilities.GetSafeDateTimeString(DateTime.Now)}");
            }

            // The settings are read once here, so later changes to the user settings do not affect
            // a running export.
            this.isZipping = this.recordingUserSettings.ExportToZip;
            this.exportVideoPath = this.recordingUserSettings.ExportVideoPath;
            this.createPlaylist = this.recordingUserSettings.CreatePlaylist;
            this.includeNotes = this.recordingUserSettings.IncludeNotesInExport;
            this.includeJsonMetadata = this.recordingUserSettings.IncludeJsonMetadataInExport;
            this.includeFilePlayer = this.recordingUserSettings.IncludeFilePlayerInExport;
        }

        /// <summary>
        /// Runs the export: sets up folders, exports every server's requests concurrently, then
        /// adds the file player, playlist and zip. Every server's ExportResultDto carries the same
        /// final path, and failures that concern the whole export are appended to all of them
        /// through AddResult.
        /// </summary>
        protected override async Task<ExportRecordingClientTaskResultDto> PerformTaskAsync(IDictionary<ServerId, ExportRecordingJobParameterDto> data, IDictionary<ServerId, CancellationToken> tokens)
        {
            //Making a flat list of all export requests
            var exportRequests = data.SelectMany(d => d.Value.Requests).ToList();

            //Prepare results
            var results = new List<ExportResultDto>();

            // File names get the server name appended only when the export spans more than one
            // server, so files from different servers stay apart.
            shouldAddServerName = ServerIds.Count > 1;

            // Example: with export path Exports and folder name Export_X, the reported path is
            // Exports\Export_X.zip when zipping, else Exports\Export_X.
            var exportPath = this.isZipping
                ? Path.Combine(this.exportVideoPath, I($"{this.exportFolderName}.zip"))
                : Path.Combine(this.exportVideoPath, this.exportFolderName);

            foreach (var serverId in ServerIds)
            {
                results.Add(new ExportResultDto(serverId.Value, exportPath));
            }

            try
            {
                if (this.isZipping)
                {
                    //Export is split into two parts, 80% export and 20% zip
                    this.exportProgressWeight = 0.8;

                    // Files are gathered in a sibling folder with a _temp suffix;
                    // CreateZipFromFolder later writes the zip beside it in exportVideoPath.
                    this.exportRootPath = Path.Combine(this.exportVideoPath, I($"{this.exportFolderName}_temp"));

                    try
                    {
                        // The parent folder is created first since both the temp folder and the
                        // zip live in it; a failure ends the export early with
                        // ExportToFolderFailed on every server's result, and finally still reports
                        // 100.
                        _ = Directory.CreateDirectory(this.exportVideoPath);
                    }
                    catch (Exception e) when (e.IsNotFatal())
                    {
                        Log.Warn($"Failed to create folder '{ this.exportVideoPath }'. {e}");
                        AddResult(results, new ExportResultInformationDto(ExportResult.ExportToFolderFailed));
                        return new ExportRecordingClientTaskResultDto
                        {
                            ExportResults = results
                        };
                    }
                }
                else
                {
                    //Export goes to local folder where selected
                    this.exportProgressWeight = 1;
                    this.exportRootPath = Path.Combine(this.exportVideoPath, this.exportFolderName);
                }

                try
                {
                    // Creating the root folder up front lets every later write assume it exists;
                    // on failure the result also carries exportVideoPath for the message.
                    _ = Directory.CreateDirectory(this.exportRootPath);
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Warn($"Failed to create folder '{ this.exportRootPath }'. {e}");
                    AddResult(results, new ExportResultInformationDto(ExportResult.ExportToFolderFailed, null, null, null, null, this.exportVideoPath));

                    return new ExportRecordingClientTaskResultDto
                    {
                        ExportResults = results
                    };
                }

                var tasks = new List<Task>();

                // Requests are grouped by server and each group runs as its own task, so servers
                // download in parallel while one server's requests run one after another.
                foreach (var group in exportRequests.GroupBy(r => r.ServerId))
                {
                    // The dictionary indexer throws when a server has no token, so tokens must
                    // cover every server that appears in a request.
                    var cancelToken = tokens[group.Key];

                    //Prepare async method to download all recordings and snapshots from one server.
                    tasks.Add(
                        this.ExportRecordingsFromServerAsync(
                            group.Key,
                            group.ToList(),
                            results.Single(r => r.ServerId == group.Key), //repeated in 'results'
                            result =>
                            {
                                // Called by a server task after cancellation; it drops that
                                // server's entry so the returned results hold only servers not
                                // canceled, while the canceled one is reported separately through
                                // ReportResult. The lock keeps two servers canceling at once from
                                // corrupting the list.
                                lock (results)
                                {
                                    results.Remove(result);
                                }
                            },
                            cancelToken));
                }

                // Waits for every server; an exception escaping a server task surfaces here and
                // skips the remaining steps, though finally still reports 100.
                await Task.WhenAll(tasks);

                // Runs whatever the recording outcomes were, since the player goes into the root
                // folder either way.
                if (!this.CopyFilePlayer())
                {
                    AddResult(results, new ExportResultInformationDto(ExportResult.FilePlayerCopyingFailed));
                }

                // The playlist is built only when every outcome is a success and the setting is
                // on; All is true on an empty sequence, so no outcomes at all also passes.
                if (results.SelectMany(r => r.Results).All(r => r.ExportResult == ExportResult.Successful || r.ExportResult == ExportResult.SuccessfulAsSnapshots) &&
                    this.createPlaylist)
                {
                    try
                    {
                        this.BuildPlaylist();
                    }
                    catch (Exception e) when (e.IsNotFatal())
                    {
                        Log.Warn($"Failed to create playlist {e}");
                        AddResult(results, new ExportResultInformationDto(ExportResult.BuildPlaylistFailed));
                    }
                }

                if (this.isZipping)
                {
                    // Zipping needs at least one success, otherwise the temp folder is left as it
                    // is; the temp folder is deleted only after the zip has been written.
                    if (results.SelectMany(r => r.Results).Any(r => r.ExportResult == ExportResult.Successful || r.ExportResult == ExportResult.SuccessfulAsSnapshots))
                    {
                        this.ReportMessage(Client.Properties.Resources.ExportClientJob_Zipping);

                        // CreateZipFromFolder appends .zip itself, so this path without the
                        // extension ends up equal to exportPath reported to the servers.
                        var path = Path.Combine(this.exportVideoPath, I($"{exportFolderName}"));

                        this.CreateZipFromFolder(
                            path,
                            this.zipPassword,
                            results);

                        await CleanUpTempFolderAsync(this.exportRootPath);
                    }
                }

                Log.Info("Export of recordings completed");
            }
            finally
            {
                // Runs on every exit path, early returns included, so the caller always sees the
                // task reach 100.
                this.ReportProgress(100);
            }

            return new ExportRecordingClientTaskResultDto
            {
                ExportResults = results
            };
        }

        /// <summary>
        /// Writes every file of exportRootPath into zipPath plus .zip at compression level 9 with
        /// the given password. A failure while compressing is logged and added to every server's
        /// result as ZipFileCreationFailed with the path, and the using block still disposes the
        /// stream.
        /// </summary>
        private void CreateZipFromFolder(string zipPath, string zipPassword, List<ExportResultDto> results)
        {
            using (var s = new ZipOutputStream(File.Create(zipPath + ".zip")))
            {
                //Maximum compression
                s.SetLevel(9);

                s.Password = zipPassword;

                try
                {
                    this.CompressFolder(s);
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Warn($"Failed to create zip file {zipPath}: {e}");
                    AddResult(results, new ExportResultInformationDto(ExportResult.ZipFileCreationFailed, null, null, null, null, zipPath));
                }
            }
        }

        /// <summary>
        /// Adds each file under exportRootPath, subfolders included, as an entry named by its bare
        /// file name, so the zip has no folder structure. Progress is reported after each file; an
        /// empty folder only logs a warning and adds no entries.
        /// </summary>
        private void CompressFolder(ZipOutputStream zipStream)
        {
            var files = Directory.GetFiles(this.exportRootPath, "*", SearchOption.AllDirectories);

            if (files.Length == 0)
            {
                Log.Warn("No files to compress found in folder '{0}'", this.exportRootPath);
                return;
            }

            var savedFiles = 0;
            var totalFiles = files.Length;

            foreach (var file in files)
            {
                var fileInfo = new FileInfo(file);
                var entry = new ZipEntry(ZipEntry.CleanName(fileInfo.Name))
                {
                    DateTime = fileInfo.LastWriteTime,
                    Size = fileInfo.Length
                };

                // Zip64 is switched on for each entry so files and archives beyond the classic zip
                // size limits can still be written.
                zipStream.UseZip64 = UseZip64.On;

                zipStream.PutNextEntry(entry);
                // StreamUtils.Copy moves the file into the current entry in chunks the size of
                // this buffer.
                var buffer = new byte[ 4096 ];
                using (var fs = File.OpenRead(file))
                {
                    StreamUtils.Copy(fs, zipStream, buffer);
                }

                zipStream.CloseEntry();

                savedFiles++;
                this.ReportCompressionProgress(savedFiles, totalFiles);
            }
        }

        /// <summary>
        /// Exports one server's requests in order and reports progress for that server. Progress is
        /// measured in recording time: each video counts End minus Start in ticks and each snapshot
        /// counts one second.
        /// </summary>
        private async Task ExportRecordingsFromServerAsync(
            ServerId serverId,
            IList<ExportRequestDto> requests,
            ExportResultDto result,
            Action<ExportResultDto> cancelCallback,
            CancellationToken ct)
        {
            long progress = 0;
            // Example: two 60-second videos and one snapshot give 121 seconds of ticks; Math.Max
            // keeps the divisor at least 1 for an empty list. Video requests must have an End,
            // since End.Value is read.
            var totalRecordingTicks = Math.Max(requests.Where(r => r.Snapshot == null).Sum(e => e.End.Value.Ticks - e.Start.Ticks) + TimeSpan.FromSeconds(requests.Count(r => r.Snapshot != null)).Ticks, 1);

            var lastPos = DateTime.MinValue;
            // Receives the current media position and adds only forward movement since the
            // previous position, so repeated or earlier positions change nothing. With weight 0.8
            // and the 121-second total, the first video's 60 seconds report 60/121*0.8, about
            // 0.397.
            Action<DateTime> progressAction = pos =>
            {
                var interval = pos - lastPos;
                lastPos = pos;

                if (interval <= TimeSpan.Zero)
                {
                    return;
                }

                progress += interval.Ticks;
                var progressInPercentage = (double)progress / totalRecordingTicks * this.exportProgressWeight;
                this.ReportProgress(progressInPercentage, serverId);
            };

            foreach (var recording in requests)
            {
                // Resetting the reference point to each request's start keeps the gap between
                // recordings from counting as progress.
                lastPos = recording.Start.ToUniversalTime();

                if (recording.Snapshot != null)
                {
                    // Snapshots are written synchronously and their outcome is added here; videos
                    // add their own outcome inside ExportRecordingAsync.
                    result.Results.Add(this.ExportSnapshot(recording, progressAction, ct));
                    continue;
                }

                await this.ExportRecordingAsync(recording, result, progressAction, ct);
            }

            // Cancellation is checked only after the loop, when the remaining requests have
            // already produced canceled or missing-camera outcomes; the server's result then
            // leaves the shared list and is reported on its own.
            if (ct.IsCancellationRequested)
            {
                cancelCallback(result);
                this.ReportResult(new ExportRecordingClientTaskResultDto(){ ExportResults = new List<ExportResultDto> { result } }, serverId);
            }
            else if (this.ServerIds.Count > 1)
            {
                // With several servers, a server that finished shows a waiting message until
                // Task.WhenAll completes for the others.
                this.ReportMessage(Client.Properties.Resources.ExportRecordingTask_WaitingOnOtherServers, serverId);
            }
        }

        /// <summary>
        /// Exports one video request: builds a file name, writes optional notes and JSON metadata
        /// beside it, downloads the stream, then adds exactly one outcome and sends telemetry. A
        /// camera missing from the cache only adds NonExistingCamera and returns.
        /// </summary>
        private async Task ExportRecordingAsync(ExportRequestDto request, ExportResultDto resultDto, Action<DateTime> progressAction, CancellationToken ct)
        {
            var camera = this.cameraCacheService.FindCamera(new CameraId(request.CameraId, request.ServerId));
            if (camera == null)
            {
                resultDto.Results.Add(new ExportResultInformationDto(ExportResult.NonExistingCamera, null, request.Start.ToUniversalTime(), request.End?.ToUniversalTime(), request.VideoRedactionConfiguration.IsVideoRedacted));
                return;
            }

            // No user name gives camera name plus start time; a user name is used as is, or with
            // an underscore, camera name and time appended when appendCameraNameAndTimeStamp is
            // set. Example: name Case7, camera Gate, two servers gives Case7_Gate, the start time,
            // then the server name in brackets.
            var safeName = this.fileNamesOfExportedRecordings;
            if (string.IsNullOrEmpty(safeName))
            {
                safeName = I($"{CA.Core.IO.PathUtilities.GetSafeFileName(camera.Name)} {CA.Core.IO.PathUtilities.GetSafeDateTimeString(request.Start.ToLocalTime())}");
            }
            else if (!string.IsNullOrEmpty(safeName) && this.appendCameraNameAndTimeStamp)
            {
                safeName += I($"_{CA.Core.IO.PathUtilities.GetSafeFileName(camera.Name)} {CA.Core.IO.PathUtilities.GetSafeDateTimeString(request.Start.ToLocalTime())}");
            }

            if (this.shouldAddServerName)
            {
                // When no server information is found, the name stays without the bracketed server
                // name.
                var serverInformation = this.serverInformationService.TryGetServerInformation(request.ServerId);
                if (serverInformation != null)
                {
                    safeName = I($"{safeName} ({serverInformation.Name})");
                }
            }

            var format = request.MediaContainerFormat.ToMediaContainerFormat();
            // The .txt and .json names are derived from the path GetUniqueFileName returns, so
            // notes and metadata share the base name of the video file actually written.
            var filePathWithExtension = FileUtilities.GetUniqueFileName(Path.Combine(this.exportRootPath, I($"{safeName}.{format.FileExtension()}")));

            var filePathTxt = Path.Combine(this.exportRootPath, Path.GetFileNameWithoutExtension(filePathWithExtension) + ".txt");
            var filePathJson = Path.Combine(this.exportRootPath, Path.GetFileNameWithoutExtension(filePathWithExtension) + ".json");

            if (!ct.IsCancellationRequested)
            {
                this.ReportMessage(Client.Properties.Resources.ExportClientJob_ExportRecordingMessage
                    .FormatUI(camera.Name, request.Start.ToLocalTime(), request.End?.ToLocalTime()), request.ServerId);
            }

            // Starts as Successful and is replaced by whichever catch matches, so only a download
            // that returns normally keeps it.
            var result = new ExportResultInformationDto(ExportResult.Successful, camera.Name, request.Start.ToUniversalTime(), request.End?.ToUniversalTime(), request.VideoRedactionConfiguration.IsVideoRedacted);
            try
            {
                // A request reached after cancellation becomes RecordingUserCanceled here without
                // touching disk or network.
                ct.ThrowIfCancellationRequested();

                if (this.includeNotes)
                {
                    CreateFile(request.Notes, filePathTxt);
                }

                // JSON metadata needs both the user setting and the development feature flag.
                if (this.includeJsonMetadata && DevelopmentFeatures.IncludeJsonOnExport)
                {
                    CreateFile(request.ExportMetadata, filePathJson);
                }

                await this.DownloadRecordingAsync(request, filePathWithExtension, camera, progressAction, ct);

                // Only finished downloads are added, so the playlist lists just files that were
                // written without error.
                lock (this.exported)
                {
                    this.exported.Add(filePathWithExtension);
                }
            }
            catch (OperationCanceledException)
            {
                result = new ExportResultInformationDto(ExportResult.RecordingUserCanceled, camera.Name, request.Start.ToUniversalTime(), request.End?.ToUniversalTime(), request.VideoRedactionConfiguration.IsVideoRedacted);
            }
            catch (DirectoryNotFoundException e)
            {
                // DirectoryNotFoundException derives from IOException, so this clause must stay
                // ahead of the IOException clause, which would otherwise report it as out of disk
                // space.
                Log.Warn($"Failed export to file '{filePathWithExtension}'. {e}");
                result = new ExportResultInformationDto(ExportResult.ExportToFileFailed, camera.Name, request.Start.ToUniversalTime(), request.End?.ToUniversalTime(), request.VideoRedactionConfiguration.IsVideoRedacted, filePathWithExtension);
            }
            catch (AsfWriteMediaException e)
            {
                Log.Warn($"Failed export to file '{filePathWithExtension}'. {e}");
                result = new ExportResultInformationDto(ExportResult.ConvertFailed, camera.Name, request.Start.ToUniversalTime(), request.End?.ToUniversalTime(), request.VideoRedactionConfiguration.IsVideoRedacted);
            }
            catch (EndOfMediaException e)
            {
                Log.Warn($"Failed export to file '{filePathWithExtension}'. {e}");
                result = new ExportResultInformationDto(ExportResult.EndOfStream, camera.Name, request.Start.ToUniversalTime(), request.End?.ToUniversalTime(), request.VideoRedactionConfiguration.IsVideoRedacted);
            }
            catch (MediaException e)
            {
                Log.Warn($"Failed export to file '{filePathWithExtension}'. {e}");
                result = new ExportResultInformationDto(ExportResult.FailedDownload, camera.Name, request.Start.ToUniversalTime(), request.End?.ToUniversalTime(), request.VideoRedactionConfiguration.IsVideoRedacted);
            }
            catch (CommunicationException e)
            {
                Log.Warn($"Failed export to file '{filePathWithExtension}'. {e}");
                result = new ExportResultInformationDto(ExportResult.ConnectionFailed, camera.Name, request.Start.ToUniversalTime(), request.End?.ToUniversalTime(), request.VideoRedactionConfiguration.IsVideoRedacted);
            }
            catch (IOException e)
            {
                // Any other IOException, not only a full disk, is reported as
                // RecordingOutOfDiskSpace together with the file path.
                Log.Warn($"Failed export to file '{filePathWithExtension}'. {e}");
                result = new ExportResultInformationDto(ExportResult.RecordingOutOfDiskSpace, camera.Name, request.Start.ToUniversalTime(), request.End?.ToUniversalTime(), request.VideoRedactionConfiguration.IsVideoRedacted, filePathWithExtension);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed export to file '{filePathWithExtension}'. {e}");
                result = new ExportResultInformationDto(ExportResult.NonExistingCamera, camera.Name, request.Start.ToUniversalTime(), request.End?.ToUniversalTime(), request.VideoRedactionConfiguration.IsVideoRedacted);
            }

            resultDto.Results.Add(result);
            // Telemetry is sent for every outcome past the camera lookup, failures and
            // cancellations included.
            this.SendExportTelemetry(request, filePathWithExtension, result.ExportResult);
        }

        /// <summary>
        /// Writes a snapshot request's JPEG bytes, plus optional notes, and returns the outcome for
        /// the caller to add. The name comes from EntityName when set, else from the camera name.
        /// No telemetry is sent for snapshots.
        /// </summary>
        private ExportResultInformationDto ExportSnapshot(ExportRequestDto request, Action<DateTime> progressAction, CancellationToken ct)
        {
            var camera = this.cameraCacheService.FindCamera(new CameraId(request.CameraId, request.ServerId));
            var entityName = request.EntityName ?? camera.Name;
            var safeName = string.Format(CultureInfo.InvariantCulture, "{0} {1}", CA.Core.IO.PathUtilities.GetSafeFileName(entityName), CA.Core.IO.PathUtilities.GetSafeDateTimeString(request.Start.ToLocalTime()));

            var filePathJpg = FileUtilities.GetUniqueFileName(Path.Combine(this.exportRootPath, safeName + ".jpg"));
            var filePathTxt = Path.Combine(this.exportRootPath, Path.GetFileNameWithoutExtension(filePathJpg) + ".txt");

            try
            {
                ct.ThrowIfCancellationRequested();

                if (this.includeNotes)
                {
                    CreateFile(request.Notes, filePathTxt);
                }

                // The progress call after the write steps exactly one second past lastPos, which
                // was set to the request start, matching the one second each snapshot adds to
                // totalRecordingTicks.
                File.WriteAllBytes(filePathJpg, request.Snapshot);

                // This will make sure that we will get 100% progress at the end
                progressAction(request.Start.ToUniversalTime().AddSeconds(1));

                return new ExportResultInformationDto(ExportResult.SuccessfulAsSnapshots, entityName, request.Start.ToUniversalTime(), request.End?.ToUniversalTime(), request.VideoRedactionConfiguration.IsVideoRedacted);
            }
            catch (OperationCanceledException e)
            {
                // Canceled snapshots report UserCanceled, whereas canceled videos report
                // RecordingUserCanceled.
                Log.Warn($"Canceled export to file '{filePathJpg}'. {e}");
                return new ExportResultInformationDto(ExportResult.UserCanceled, entityName, request.Start.ToUniversalTime(), request.End?.ToUniversalTime(), request.VideoRedactionConfiguration.IsVideoRedacted);
            }
            catch (DirectoryNotFoundException e)
            {
                // As in ExportRecordingAsync, this clause must precede the IOException clause,
                // since DirectoryNotFoundException is an IOException.
                Log.Warn($"Failed export to file '{filePathJpg}'. {e}");
                return new ExportResultInformationDto(
                    ExportResult.ExportToFilenameMissingInFileName,
                    entityName,
                    request.Start.ToUniversalTime(),
                    request.End?.ToUniversalTime(),
                    request.VideoRedactionConfiguration.IsVideoRedacted,
                    filePathJpg);
            }
            catch (UnauthorizedAccessException e)
            {
                Log.Warn($"Failed export to file '{filePathJpg}'. {e}");
                return new ExportResultInformationDto(
                    ExportResult.ExportToFileNotPermitted,
                    entityName,
                    request.Start.ToUniversalTime(),
                    request.End?.ToUniversalTime(),
                    request.VideoRedactionConfiguration.IsVideoRedacted);
            }
            catch (IOException e)
            {
                Log.Warn($"Failed export to file '{filePathJpg}'. {e}");
                return new ExportResultInformationDto(
                    ExportResult.OutOfDiskSpace,
                    entityName,
                    request.Start.ToUniversalTime(),
                    request.End?.ToUniversalTime(),
                    request.VideoRedactionConfiguration.IsVideoRedacted,
                    filePathJpg);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed export to file '{filePathJpg}'. {e}");
                return new ExportResultInformationDto(
                    ExportResult.Failed,
                    entityName,
                    request.Start.ToUniversalTime(),
                    request.End?.ToUniversalTime(),
                    request.VideoRedactionConfiguration.IsVideoRedacted);
            }
        }

        /// <summary>
        /// Gathers export settings and per-request facts into one call to
        /// ExportTelemetryHelper.SendExportClipTelemetry; path is the exported file's path.
        /// </summary>
        private void SendExportTelemetry(
            ExportRequestDto request,
            string path,
            ExportResult result)
        {
            var exportFolderName = this.exportFolderName;
            var exportFolderPath = path;
            var includedLegalConsent = false;
            var includedPlayer = this.includeFilePlayer;
            var exportedToZipFormat = this.isZipping;
            var includedZipPassword = !string.IsNullOrEmpty(this.zipPassword);
            var includedSignature = !string.IsNullOrEmpty(this.digitalSignature);
            var createdPlaylist = this.createPlaylist;
            // Notes count only when not blank, matching CreateFile, which writes nothing for blank
            // text.
            var includedNotes = !string.IsNullOrWhiteSpace(request.Notes);
            var hasAudio = request.IsAudioEnabled;
            // A missing End makes the lifted subtraction null, so the clip length falls back to
            // zero.
            var clipLength = (request.End - request.Start)?? TimeSpan.Zero;
            var qualityLevel = request.QualityLevel;
            var hasRedactedVideo = request.VideoRedactionConfiguration.IsVideoRedacted;
            var backgroundMaskingEffect = request.VideoRedactionConfiguration.BackgroundMaskingEffect;
            // Sent as integers, one masking effect per bounding box.
            var boundingBoxesMaskingEffects = request.VideoRedactionConfiguration.BoundingBoxes.Select(m => (int)m.MaskingEffect);
            var transcodingVideoEncodingFormatToUse = request.TranscodingVideoEncodingFormat.ToString(CultureInfo.InvariantCulture);
            // Null when the request has no audio track.
            var audioTranscodingEncodingFormat = request.AudioTrackDto?.Encoding.ToString();

            ExportTelemetryHelper.SendExportClipTelemetry(exportFolderName,
                exportFolderPath,
                includedLegalConsent,
                includedPlayer,
                exportedToZipFormat,
                includedZipPassword,
                includedSignature,
                createdPlaylist,
                includedNotes,
                hasAudio,
                clipLength,
                qualityLevel,
                hasRedactedVideo,
                (int)backgroundMaskingEffect,
                boundingBoxesMaskingEffects,
                transcodingVideoEncodingFormatToUse,
                    audioTranscodingEncodingFormat,
                request.MediaContainerFormat.ToString(),
                result);
        }

        /// <summary>
        /// Copies the player file from the entry assembly's folder into the export root. Returns
        /// true when no player is wanted or one is already there, and false on any failure, after
        /// which the caller adds FilePlayerCopyingFailed to every server.
        /// </summary>
        private bool CopyFilePlayer()
        {
            if (!this.includeFilePlayer)
            {
                return true;
            }

            this.ReportMessage(Client.Properties.Resources.ExportClientJob_CopyFilePlayer);

            Log.Info("Start to copy TELVONEX File Player file.");

            string destinationPath = Path.Combine(this.exportRootPath, this.locations.TelvonexPlayerFileName);
            if (File.Exists(destinationPath))
            {
                return true;
            }

            if (!FileUtilities.IsValidFilePath(destinationPath))
            {
                Log.Warn($"Unable to copy file since the destination path {destinationPath} is empty or contains invalid path characters.");
                return false;
            }

            // GetEntryAssembly can return null and Location can be empty, so both cases end with a
            // logged warning and false.
            var path = Assembly.GetEntryAssembly()?.Location;
            if (string.IsNullOrEmpty(path))
            {
                Log.Warn("Unable to copy file since the file path is null or empty");
                return false;
            }

            var sourcePath = Path.Combine(Directory.GetParent(path).FullName, this.locations.TelvonexPlayerFileName);
            try
            {
                using (var source = File.OpenRead(sourcePath))
                {
                    using (var destination = File.OpenWrite(destinationPath))
                    {
                        Log.Info("Copying file player binary.");
                        source.CopyTo(destination);
                    }
                }

                return true;
            }
            catch (IOException e) when (e.HResult == NotEnoughSpaceOnDiskHResult)
            {
                // On a full disk the partly written copy is deleted so the export does not hold a
                // truncated player.
                CleanUpFile(destinationPath);
                Log.Warn("Unable to copy file, IOException " + e.Message);
                return false;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn("Unable to copy file {0}", e);
                return false;
            }
        }

        /// <summary>
        /// Writes an ASX playlist of the exported video paths into the root folder. An invalid path
        /// only logs and returns, while I/O errors from creating the file propagate to
        /// PerformTaskAsync, which records BuildPlaylistFailed.
        /// </summary>
        private void BuildPlaylist()
        {
            // The list is read again below without the lock; this method runs only after
            // Task.WhenAll, when no server task still adds to it.
            lock (this.exported)
            {
                if (!this.exported.Any())
                {
                    Log.Info("Playlist was not exported since it was empty");
                    return;
                }
            }

            this.ReportMessage(Client.Properties.Resources.ExportClientJob_BuildPlaylist);

            Log.Info("Building Playlist");

            // The name is the PlayList_Pro resource text followed by today's date in yyyy-MM-dd
            // form and the .asx extension.
            string fileName = "{0} {1:yyyy-MM-dd}.asx".FormatUI(Client.Properties.Resources.PlayList_Pro, DateTime.Now);

            var destinationPath = Path.Combine(this.exportRootPath, fileName);
            destinationPath = FileUtilities.GetUniqueFileName(destinationPath);

            if (!FileUtilities.IsValidFilePath(destinationPath))
            {
                Log.Warn("Unable to create playlist file since the selected path {0} is empty or contains invalid path characters.".FormatUI(destinationPath));
                return;
            }

            // FileMode.CreateNew throws rather than overwrite an existing file.
            using (var destination = new FileStream(destinationPath, FileMode.CreateNew))
            {
                AsxPlaylist.CreatePlaylist(destination, fileName, this.exported, true);
            }
        }

        /// <summary>
        /// Requests the recording from the media server as an HTTP POST whose JSON body describes
        /// transcoding, then hands the response stream to RecordingDownload, which writes the file
        /// and drives progressAction. A missing media server session throws CommunicationException,
        /// which ExportRecordingAsync maps to ConnectionFailed.
        /// </summary>
        private async Task DownloadRecordingAsync(ExportRequestDto recording, string filePathWithoutExtension, CameraModel camera, Action<DateTime> progressAction, CancellationToken ct)
        {
            if (!this.mediaServerSessionService.TryGetMediaServerSessionRecord(recording.ServerId, out var mediaServerSessionRecord))
            {
                throw new CommunicationException("No media server session exists for the recording's server.");
            }

            // Only redacted video needs a transcoding configuration; otherwise it stays null and
            // Json.NET serializes it as the literal null.
            TranscodingConfiguration transcodingConfiguration = null;
            if (recording.VideoRedactionConfiguration.IsVideoRedacted)
            {
                transcodingConfiguration = new TranscodingConfiguration
                {
                    VideoRedactionConfiguration = VideoRedactionConverter.ToVideoRedactionConfiguration(recording.VideoRedactionConfiguration),
                    VideoEncodingFormat = (TranscodingVideoEncodingFormat)recording.TranscodingVideoEncodingFormat,
                };
            }

            var transcodingConfigJson = JsonConvert.SerializeObject(transcodingConfiguration);

            var playbackUri = this.GetPlaybackUri(mediaServerSessionRecord, recording);

            // ResponseHeadersRead lets SendAsync return once headers arrive, so the body is
            // streamed into the file instead of buffered in memory; ct also cancels the request
            // itself.
            using (var requestMessage = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, playbackUri)
            {
                Content = new System.Net.Http.StringContent(transcodingConfigJson, System.Text.Encoding.UTF8, "application/json")
            })
            using (var client = new System.Net.Http.HttpClient())
            using (var response = await client.SendAsync(requestMessage, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, ct))
            using (var responseStream = await response.Content.ReadAsStreamAsync())
                {
                // The session's encryption key and the digital signature go to RecordingDownload
                // together with the stream and the target path.
                await MeasureDownloadRecordingAsync(new RecordingDownload(
                    this.telvonexMediaTypeService,
                    this.digitalSignature,
                    this.encryptionService,
                    responseStream,
                    mediaServerSessionRecord.EncryptionKey,
                    progressAction,
                    filePathWithoutExtension,
                    recording,
                    this.recordingUserSettings,
                    this.filterThreadRunnerService,
                    camera), filePathWithoutExtension, ct);
            }
        }

        /// <summary>
        /// Times one download for the log; the completion line is written only on success, since an
        /// exception leaves through the finally block before it. Elapsed time is logged as, for
        /// example, 00:01:23.4.
        /// </summary>
        private static async Task MeasureDownloadRecordingAsync(RecordingDownload recordingDownload, string filePathWithoutExtension, CancellationToken ct)
        {
            Log.Info("Start export to file '{0}'", filePathWithoutExtension);

            var sw = Stopwatch.StartNew();

            try
            {
                await recordingDownload.DownloadRecordingAsync(ct);
            }
            finally
            {
                sw.Stop();
            }

            Log.Info("Completed export to file '{0}' in {1}", filePathWithoutExtension, sw.Elapsed.ToString("hh\\:mm\\:ss\\.f", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Writes text beside an export file; null or blank text writes nothing, and a write
        /// failure only logs, so notes or metadata never fail an export.
        /// </summary>
        private static void CreateFile(string data, string path)
        {
            if (string.IsNullOrWhiteSpace(data))
            {
                return;
            }

            try
            {
                File.WriteAllText(path, data);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn("Unable to create {0} file: {1}", path, e);
            }
        }

        /// <summary>
        /// Maps compression onto the part of progress left after downloading. With weight 0.8, 5 of
        /// 10 files gives 0.5*0.2+0.8 = 0.9, and the last file gives 1.0.
        /// </summary>
        private void ReportCompressionProgress(int savedFiles, int totalFiles)
        {
            var progressAfterFilesExported = 1 - this.exportProgressWeight;

            var progressInPercentage = (double)savedFiles / totalFiles * progressAfterFilesExported + this.exportProgressWeight;

            this.ReportProgress(progressInPercentage);
        }

        /// <summary>
        /// Builds the export playback URI for the request's time range; End.Value requires End to
        /// be set, which holds for video requests. Metadata is requested only when
        /// ShouldIncludeMetadata allows it.
        /// </summary>
        private Uri GetPlaybackUri(MediaServerSessionRecord mediaServerSessionRecord, ExportRequestDto recording)
        {
            return this.mediaStreamUriService.GetExportPlaybackUri(new PlaybackRequest(
                recording.ServerId,
                recording.CameraId,
                recording.Recording.ExtendedRecordingId,
                recording.Start,
                recording.End.Value,
                false,
                ShouldIncludeMetadata(recording),
                mediaServerSessionRecord,
                recording.ShowOverlays,
                recording.IsAudioEnabled));
        }
        /// <summary>
        /// Metadata is included only for MP4 containers and only while the development feature flag
        /// is on.
        /// </summary>
        private static bool ShouldIncludeMetadata(ExportRequestDto recording)
        {
            var mediaContainerFormat = recording.MediaContainerFormat.ToMediaContainerFormat();
            return DevelopmentFeatures.IncludeMetadataOnExport && mediaContainerFormat == MediaContainerFormat.MP4;
        }

        /// <summary>
        /// Deletes the zip temp folder recursively, trying up to ten times with 50 ms pauses, about
        /// half a second in all, so a folder still in use can be removed on a later try; a final
        /// failure only logs.
        /// </summary>
        private static async Task CleanUpTempFolderAsync(string path)
        {
            Log.Info("Cleaning up temp folder {0}", path);

            Exception lastException = null;

            try
            {
                // Resets attributes on the folder itself, not on the files inside; a failure only
                // logs at debug level.
                File.SetAttributes(path, FileAttributes.Normal);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Debug("Failed to reset file privileges {0}: {1}", path, e.Message);
            }

            for (var i = 0; i < 10; i++)
            {
                try
                {
                    Directory.Delete(path, true);
                    Log.Debug("Cleaning up temp folder {0} succeeded", path);
                    return;
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    lastException = e;
                }
                Log.Debug("Cleaning up temp folder {0} failed, retry count {1}", path, i);
                //sleep to give system some time before see if it can be Deleted.
                await Task.Delay(50);
            }

            // Reached only after all ten attempts failed, so lastException holds the error from
            // the last try.
            if (lastException != null)
            {
                Log.Warn("Failed to delete temp folder {0}: {1}", path, lastException);
            }
        }

        private static void CleanUpFile(string filePath)
        {
            try
            {
                File.Delete(filePath);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn("Failed to delete file {0}", filePath);
            }
        }

        /// <summary>
        /// Maps each QualityLevel to the RequestedQualityLevel of the same name, except Maximum,
        /// which becomes HighestAvailable; any other value throws the exception built by
        /// Asserter.FailException.
        /// </summary>
        private static RequestedQualityLevel ConvertToRequestedQualityLevel(QualityLevel qualityLevel)
        {
            switch (qualityLevel)
            {
                case QualityLevel.Maximum:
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

        /// <summary>
        /// Appends one shared ExportResultInformationDto instance to every server's result list,
        /// for failures that concern the whole export rather than one request.
        /// </summary>
        private static void AddResult(IEnumerable<ExportResultDto> results, ExportResultInformationDto resultInformation)
        {
            foreach (var result in results)
            {
                result.Results.Add(resultInformation);
            }
        }
    }
}
