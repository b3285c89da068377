/*
 * Exports a list of recordings to ASF files one after another and reports per-file and overall
 * progress. RunAsync walks the requests in order; for each one it looks up the camera server's
 * media session, opens a playback read channel and builds a filter chain (byte thread, frame
 * deserializer, progress filter, optional decryption, ASF writer), then awaits it. The request's
 * Status records the outcome, and only requests marked SuccessfullyExported are merged into the
 * exported intervals returned with the results. The first write, stream or communication failure
 * stops the batch and returns a failure result; cancellation propagates as an exception, and if it
 * happens during conversion the partial file is deleted. CurrentExportNumber and CurrentExportFile
 * are dependency properties, and they are always set through this object's Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using AcsCore.AsfExport;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.DataStreaming;
using Telvonex.MediaStreaming.ServerClientConnection;
using Telvonex.UI.UIDispatcher;
using CA.Core.Security.Cryptography;
using CA.Core.Text;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.MediaStreaming;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Cameras.ScheduledExport.Data;
using Client.Recording.Export;
using Client.Recording.WorkspaceRecordings.Export.Private;
using WindowsClientApi.Video.Cameras;
using DewarpAttributes = Client.Recording.WorkspaceRecordings.Export.Private.DewarpAttributes;
using ProgressReportingFilter = Client.Recording.WorkspaceRecordings.Export.Private.ProgressReportingFilter;

namespace Client.Recording.WorkspaceRecordings.Export
{
    public class AsfBatchExport : DependencyObject
    {
        /// <summary>
        /// Zero-based index of the request being exported; after a full run it is raised once more
        /// so it moves past the last index.
        /// </summary>
        public static readonly DependencyProperty CurrentExportNumberProperty =
            DependencyProperty.Register(
                nameof(CurrentExportNumber),
                typeof(int),
                typeof(AsfBatchExport),
                new PropertyMetadata(0));

        public static readonly DependencyProperty CurrentExportFileProperty =
            DependencyProperty.Register(
                nameof(CurrentExportFile),
                typeof(string),
                typeof(AsfBatchExport),
                new PropertyMetadata(string.Empty));

        /// <summary>
        /// Passed in by the caller; the other services below are resolved from ServiceLocator in
        /// the constructor, so they must be registered before an instance is created.
        /// </summary>
        private readonly IDispatcherService dispatcherService;
        private readonly IMediaStreamingService mediaStreamingService;
        private readonly IAesEncryptionService encryptionService;
        private readonly ICacheService cacheService;
        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
        private readonly IMediaServerSessionService mediaServerSessionService;
        private readonly IMediaStreamUriService mediaStreamUriService;

        /// <summary>
        /// Handed unchanged to every AsfBatchExportResults built by GetExportResults.
        /// </summary>
        private readonly Dictionary<AsfExportRequest, bool> conversionResultDigitalSignature =
            new Dictionary<AsfExportRequest, bool>();

        /// <summary>
        /// Requests from every RunAsync call are appended here and exposed through ExportRequests;
        /// UpdateCurrentFile indexes into it and GetExportedIntervals scans it.
        /// </summary>
        private readonly List<AsfExportRequest> exportRequests = new List<AsfExportRequest>();

        /// <summary>
        /// One-based count of requests started, changed with Interlocked.Increment and read with
        /// Interlocked.Read because the UI-thread callback in UpdateCurrentFile reads it.
        /// </summary>
        private long exportNumber;

        /// <summary>
        /// Sum of all request durations; it is the denominator of the overall progress.
        /// </summary>
        private TimeSpan totalExportDuration;
        /// <summary>
        /// Sum of durations of requests already finished, so overall progress for the current file
        /// starts from the completed share.
        /// </summary>
        private TimeSpan exportedDuration;

        public AsfBatchExport(
            IDispatcherService dispatcherService,
            ITelvonexMediaTypeService telvonexMediaTypeService,
            DigitalSignatureAttributes digitalSignatureAttributes = null)
        {
            this.dispatcherService = dispatcherService;
            this.telvonexMediaTypeService = telvonexMediaTypeService;
            DigitalSignatureAttributes = digitalSignatureAttributes;
            mediaStreamingService = ServiceLocator.Get<IMediaStreamingService>();
            encryptionService = ServiceLocator.Get<IAesEncryptionService>();
            cacheService = ServiceLocator.Get<ICacheService>();
            mediaServerSessionService = ServiceLocator.Get<IMediaServerSessionService>();
            mediaStreamUriService = ServiceLocator.Get<IMediaStreamUriService>();
        }

        public int CurrentExportNumber
        {
            get { return (int)GetValue(CurrentExportNumberProperty); }
            set { SetValue(CurrentExportNumberProperty, value); }
        }

        public string CurrentExportFile
        {
            get { return (string)GetValue(CurrentExportFileProperty); }
            set { SetValue(CurrentExportFileProperty, value); }
        }

        /// <summary>
        /// When null, the ASF writer gets no signature attributes.
        /// </summary>
        public DigitalSignatureAttributes DigitalSignatureAttributes { get; }

        public IList<AsfExportRequest> ExportRequests
        {
            get
            {
                return exportRequests;
            }
        }

        public async Task<AsfBatchExportResults> RunAsync(
            IReadOnlyList<AsfExportRequest> recordings,
            Action<double> exportProgress,
            Action<double> totalExportProgress,
            CancellationToken ct)
        {
            exportRequests.AddRange(recordings);
            // Computed before the loop because GetCurrentExportProgress divides by it as soon as
            // the first file reports progress.
            totalExportDuration = CalculateTotalExportDuration();
            exportedDuration = TimeSpan.Zero;
            foreach (var exportRequest in exportRequests)
            {
                // Renames the target first, so the file name shown in the UI and used by the
                // writer is the final one.
                exportRequest.EnsureFileIsUnique();

                // Must happen before UpdateCurrentFile, whose callback subtracts one from this
                // count to get the list index.
                Interlocked.Increment(ref exportNumber);
                UpdateCurrentFile();
                try
                {
                    // OperationCanceledException is not caught here, so cancellation leaves
                    // RunAsync as an exception and no results object is returned.
                    await StartConversionAsync(exportRequest, exportProgress, totalExportProgress, ct);
                }
                catch (AsfWriteException e)
                {
                    LogExportError(exportRequest, e);
                    // Returns at once; later requests are never started, and the intervals only
                    // cover requests already marked SuccessfullyExported.
                    return GetExportResults(false, ExportResult.ErrorWritingToFile, GetExportedIntervals());
                }
                catch (MediaException e)
                {
                    LogExportError(exportRequest, e);
                    // A stream-level failure and a communication failure both map to
                    // ErrorRetrievingStream.
                    return GetExportResults(false, ExportResult.ErrorRetrievingStream, GetExportedIntervals());
                }
                catch (CommunicationException e)
                {
                    LogExportError(exportRequest, e);
                    return GetExportResults(false, ExportResult.ErrorRetrievingStream, GetExportedIntervals());
                }

                // Added only after a request succeeds, so the next file's overall progress starts
                // from the finished share.
                exportedDuration += exportRequest.ExportDuration;
            }

            // Invoke runs synchronously on this object's Dispatcher and moves the counter one past
            // the zero-based index that the last UpdateCurrentFile set.
            Dispatcher.Invoke(() => { CurrentExportNumber++; });

            return GetExportResults(true, ExportResult.Success, GetExportedIntervals());
        }

        private static void LogExportError(AsfExportRequest exportRequest, Exception e)
        {            
            // Uses a null-conditional, so a null request still logs the message.
            Log.Warn($"Export failed for export request {exportRequest?.File}, {e.Message}");
        }

        private AsfBatchExportResults GetExportResults(
            bool allExported,
            ExportResult exportResult,
            Collection<ExportInterval> exportedIntervals)
        {
            return new AsfBatchExportResults(allExported, exportResult, conversionResultDigitalSignature, exportedIntervals);
        }

        /// <summary>
        /// Fails the request when the camera's server has no session entity. The request is then
        /// reported as failed and the batch stops with a stream error.
        /// </summary>
        private async Task StartConversionAsync(
            AsfExportRequest exportRequest,
            Action<double> exportProgress,
            Action<double> totalExportProgress,
            CancellationToken ct)
        {
            Log.Info($"Start export to file '{exportRequest.File}'");

            // The session record supplies the encryption key for the filter chain and is also
            // passed into the playback URI.
            if (!mediaServerSessionService.TryGetMediaServerSessionRecord(
                exportRequest.Recording.Camera.ServerId,
                out var mediaServerSessionEntity))
            {
                exportRequest.ReportStatus(AsfExportStatus.ExportFailed);
                throw new CommunicationException(
                    $"No media server session for export to file '{exportRequest.File}'");
            }

            // Building the runner already opens the read channel; a cancellation at that point is
            // reported by GetDataChannelReaderAsync, and no file is deleted.
            var filterChainRunner = await GetFilterChainRunnerAsync(
                exportRequest,
                mediaServerSessionEntity,
                exportProgress,
                totalExportProgress,
                ct);

            // Used only to log how long the conversion took.
            var totalTimer = Stopwatch.StartNew();
            try
            {
                await filterChainRunner.ExecuteAsync(ct);
            }
            catch (OperationCanceledException)
            {
                // The partial file is deleted before the status is set; CleanUpFile logs and
                // swallows non-fatal delete errors, so the rethrow below still happens.
                CleanUpFile(exportRequest.File);
                Log.Info("Export was canceled");
                exportRequest.ReportStatus(AsfExportStatus.ExportCanceled);

                throw;
            }
            catch (AsfWriteException e)
            {
                Log.Warn($"Failed export to file '{exportRequest.File}'. {e}");
                // Each failure marks the request as failed and rethrows, so RunAsync can map the
                // exception type to an ExportResult.
                exportRequest.ReportStatus(AsfExportStatus.ExportFailed);

                throw;
            }
            catch (MediaException e)
            {
                Log.Warn($"Failed export to file '{exportRequest.File}'. {e}");
                exportRequest.ReportStatus(AsfExportStatus.ExportFailed);

                throw;
            }
            catch (CommunicationException e)
            {
                Log.Warn($"Failed export to file '{exportRequest.File}'. {e}");
                exportRequest.ReportStatus(AsfExportStatus.ExportFailed);

                throw;
            }
            finally
            {
                totalTimer.Stop();
            }

            // Reached only when ExecuteAsync completes; GetExportedIntervals depends on this
            // status.
            exportRequest.ReportStatus(AsfExportStatus.SuccessfullyExported);
            Log.Info(
                "Completed export to file '{0}' in {1}",
                exportRequest.File,
                totalTimer.Elapsed.ToString(@"hh\:mm\:ss\.f", CultureInfo.InvariantCulture));
        }

        private async Task<FilterChainRunner> GetFilterChainRunnerAsync(
            AsfExportRequest asfExportRequest,
            MediaServerSessionRecord mediaServerSessionEntity,
            Action<double> exportProgress,
            Action<double> totalExportProgress,
            CancellationToken ct)
        {
            // The writer is the last stage of the chain; every frame ends up here.
            var writer = GetAsfWriter(asfExportRequest);
            var progressAction = GetProgressAction(
                asfExportRequest,
                exportProgress,
                totalExportProgress);

            var dataChannelReader = await GetDataChannelReaderAsync(
                mediaServerSessionEntity,
                asfExportRequest,
                ct);
            ProgressReportingFilter progressReportingFilter;
            // With a key, frames go from the progress filter to a DecryptionFilter using that key
            // and then to the writer; without a key they go straight to the writer and a warning
            // is logged.
            if (mediaServerSessionEntity.EncryptionKey != null)
            {
                var decryptionFilter = new DecryptionFilter(
                    encryptionService,
                    writer,
                    mediaServerSessionEntity.EncryptionKey);
                progressReportingFilter = new ProgressReportingFilter(decryptionFilter, progressAction);
            }
            else
            {
                Log.Warn("No encryption is used when exporting");
                progressReportingFilter = new ProgressReportingFilter(writer, progressAction);
            }

            // The data channel reader serves as both Source and Input; the bytes it reads are
            // turned into media frames by MediaFrameDeserializer before the progress filter sees
            // them. The thread runs at below-normal priority and its name is AsfConversion.
            var byteThread = new ByteFilterThread(ThreadPriority.BelowNormal)
            {
                Source = dataChannelReader,
                Input = dataChannelReader,
                Output = new MediaFrameDeserializer
                {
                    Output = progressReportingFilter
                },
                ThreadName = "AsfConversion"
            };

            return new FilterChainRunner(byteThread);
        }

        private Action<DateTime> GetProgressAction(AsfExportRequest exportRequest, Action<double> exportProgress, Action<double> totalExportProgress)
        {
            // Called with a timestamp inside the recording; the request decides whether a new
            // percentage is due, and null means nothing is reported.
            return currentExportPositionInRecording =>
            {
                var percentageDone = exportRequest.TryGetProgressPercentage(currentExportPositionInRecording);
                if (percentageDone.HasValue)
                {
                    // Per-file progress is a fraction from 0 to 1, not a percentage.
                    exportProgress(percentageDone.Value);
                    var currentExportProgress = GetCurrentExportProgress(exportRequest, percentageDone.Value);
                    totalExportProgress(currentExportProgress);
                }
            };
        }

        private AsfWriter GetAsfWriter(AsfExportRequest exportRequest)
        {
            // Camera attributes are gathered on the UI thread through the dispatcher service, and
            // the returned value is used here to build the writer.
            var exportAttributes = dispatcherService.DispatchOnUIThread(() => GetExportAttributes(exportRequest));

            // Signature attributes are null when no DigitalSignatureAttributes were given.
            return new AsfWriter(telvonexMediaTypeService, exportRequest.File, exportAttributes, GetAsfSignatureAttributes(DigitalSignatureAttributes));
        }

        private async Task<DataChannelReader> GetDataChannelReaderAsync(
            MediaServerSessionRecord mediaServerSessionEntity,
            AsfExportRequest exportRequest,
            CancellationToken ct)
        {
            var serverId = exportRequest.Recording.Camera.ServerId;
            // The URI covers the request's ExportStart to ExportEnd window.
            var playbackUri = GetPlaybackUri(mediaServerSessionEntity, exportRequest, serverId);
            try
            {
                var readChannel = await mediaStreamingService.GetReadChannelAsync(serverId, playbackUri, ct);
                // The channel must implement IExtendedDataChannel; otherwise the cast throws
                // InvalidCastException, which none of the catch blocks in this class handle.
                return new DataChannelReader((IExtendedDataChannel)readChannel);
            }
            catch (OperationCanceledException)
            {
                Log.Info("ASF conversion was canceled");
                // A cancellation while the channel is opening is marked as canceled here and
                // rethrown; no file cleanup happens on this path.
                exportRequest.ReportStatus(AsfExportStatus.ExportCanceled);

                throw;
            }
        }

        private Uri GetPlaybackUri(
            MediaServerSessionRecord mediaServerSessionEntity,
            AsfExportRequest exportRequest,
            ServerId serverId)
        {
            // Precondition: the camera must have an id before Id.Value is read below.
            Parameter.Requires(exportRequest.Recording.Camera.Id.HasValue);

            // A server database recording is named by its sequence id as a plain number (ExtendedRecordingIdParser).
            return mediaStreamUriService.GetExportPlaybackUri(
                new PlaybackRequest(
                    serverId,
                    exportRequest.Recording.Camera.Id.Value,
#pragma warning disable 612
                    exportRequest.Recording.SequenceId.ToString(CultureInfo.InvariantCulture),
#pragma warning restore 612
                    exportRequest.ExportStart,
                    exportRequest.ExportEnd,
                    false,
                    false,
                    mediaServerSessionEntity,
                    false,
                    true));
        }

        /// <summary>
        /// Merges successful requests into one interval per camera id, in list order: the first
        /// request for a camera creates the interval and later ones call ExtendInterval on it.
        /// Cameras with no id all share the key 0 because of GetValueOrDefault.
        /// </summary>
        private Collection<ExportInterval> GetExportedIntervals()
        {
            var successfullyExportedRecordings = from m in exportRequests
                                                 where m.Status == AsfExportStatus.SuccessfullyExported
                                                 select m;
            var intervals = new Collection<ExportInterval>();
            foreach (var recording in successfullyExportedRecordings)
            {
                var existingExportForCamera = intervals
                    .FirstOrDefault(c => c.CameraId == recording.Recording.Camera.Id.GetValueOrDefault());
                if (existingExportForCamera == null)
                {
                    var exportInterval = new ExportInterval(
                        recording.ExportStart,
                        recording.ExportEnd,
                        recording.Recording.Camera.Name,
                        recording.Recording.Camera.Id.GetValueOrDefault());
                    intervals.Add(exportInterval);
                }
                else
                {
                    existingExportForCamera.ExtendInterval(recording.ExportStart, recording.ExportEnd);
                }
            }

            return intervals;
        }

        private void UpdateCurrentFile()
        {
            // The callback runs later on this object's Dispatcher and reads exportNumber when it
            // runs. For example, for the second request the count is 2, so CurrentExportNumber
            // becomes 1 and the file name comes from exportRequests[1].
            ThreadStart task = () =>
                {
                    CurrentExportNumber = Convert.ToInt32(Interlocked.Read(ref exportNumber)) - 1;
                    CurrentExportFile = System.IO.Path.GetFileName(exportRequests[CurrentExportNumber].File);
                };
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, task);
        }

        /// <summary>
        /// Overall progress is the finished duration plus the current file's done share, divided by
        /// the total duration. Example: 10 minutes finished, a 20-minute current file at 0.5 and 40
        /// minutes in total give (10+10)/40, which is 50 percent, returned as 0.5.
        /// </summary>
        private double GetCurrentExportProgress(AsfExportRequest currentExport, double percentageDone)
        {
            var currentExportDurationTicksPercentDone = currentExport.ExportDuration.Ticks * percentageDone;
            var exportProgressDouble = exportedDuration.Ticks + currentExportDurationTicksPercentDone;
            // The cast truncates to a whole percent, and Math.Min then caps it at 100.
            var exportProgress = (int)(100 * exportProgressDouble / totalExportDuration.Ticks);
            var totalExportProgressBound = Convert.ToInt32(Math.Min(100, exportProgress));
            return totalExportProgressBound / 100.0;
        }

        private TimeSpan CalculateTotalExportDuration()
        {
            // The sum is zero for an empty list.
            var totalDuration = new TimeSpan();
            foreach (var exportRequest in exportRequests)
            {
                totalDuration = totalDuration.Add(exportRequest.ExportDuration);
            }

            return totalDuration;
        }

        /// <summary>
        /// Delete the specified file.
        /// </summary>
        /// <param name="filePath">The file to delete.</param>
        private static void CleanUpFile(string filePath)
        {
            try
            {
                // File.Delete does not throw for a file that is missing, so this only logs on real
                // failures such as access errors.
                System.IO.File.Delete(filePath);
            }
            catch (Exception e)
                when (e.IsNotFatal())
            {
                Log.Warn($"Failed to delete file {filePath}");
            }
        }

          /// <summary>
          /// Populates an TelvonexExportAttributes structure.
          /// </summary>
          /// <param name="exportRequest">Export request</param>
          /// <returns>TelvonexExportAttributes.</returns>
          private TelvonexExportAttributes GetExportAttributes(AsfExportRequest exportRequest)
          {
              // The camera model comes from the per-server camera cache; its Capabilities and
              // Device are dereferenced without null checks.
              var cameraDO = GetCameraModel(exportRequest);
              // Dewarp is reported as supported only when the capability flag is set and lens
              // parameters exist.
              var supportsDewarp = cameraDO.Capabilities.SupportsDewarp && cameraDO.Capabilities.LensParameters != null;
              var dewarpAttributes = GetDewarpAttributes(cameraDO, supportsDewarp);

              // The recording's own start and end are passed here, not the export window.
              return new TelvonexExportAttributes(
                  cameraDO.VideoView?.Token,
                  cameraDO.Device.MacAddress,
                  cameraDO.Name,
                  GetTiltOrientation(cameraDO),
                  GetTriggerNameAttribute(exportRequest.Recording.RuleInfo),
                  exportRequest.RecordingStart,
                  exportRequest.RecordingEnd,
                  supportsDewarp,
                  dewarpAttributes.NormalizedLensParameters,
                  cameraDO.Capabilities?.TransformTable?.RawTransformTable,
                  null,
                  true);
          }

          /// <summary>
          /// Any orientation value not listed below makes the Asserter throw instead of returning a
          /// code.
          /// </summary>
          private static uint GetTiltOrientation(CameraModel cameraModel)
          {
              // Maps orientations to the numeric codes the ASF attributes expect (DewarpAttributes.AmcTiltOrientation).
              switch (cameraModel.Capabilities.TiltOrientation)
              {
                  case TiltOrientationType.NotApplicable:
                      return (uint)Client.Recording.Export.DewarpAttributes.AmcTiltOrientation.Undefined;
                  case TiltOrientationType.Wall:
                      return (uint)Client.Recording.Export.DewarpAttributes.AmcTiltOrientation.Wall;
                  case TiltOrientationType.Ceiling:
                      return (uint)Client.Recording.Export.DewarpAttributes.AmcTiltOrientation.Ceiling;
                   case TiltOrientationType.Desk:
                      return (uint)Client.Recording.Export.DewarpAttributes.AmcTiltOrientation.Desk;
                  default:
                       throw Asserter.FailException(Txt.I($"Unrecognized tile orientation: {cameraModel.Capabilities.TiltOrientation}"));
              }
          }

          private CameraModel GetCameraModel(AsfExportRequest exportRequest)
          {
              var cameraDevice = exportRequest.Recording.Camera;
              var cameraId = new CameraId(cameraDevice.Id, cameraDevice.ServerId);
              // One cache per server; the lookup key combines the camera id with its server id.
              var cameraCache = cacheService.GetCache<Client.Common.ICameraCache>(cameraDevice.ServerId);
              return cameraCache.FindById(cameraId);
          }

          /// <summary>
          /// Populates a DewarpAttributes structure.
          /// </summary>
          /// <param name="cameraDO">The camera data object.</param>
          /// <param name="supportsDewarp">Indicates whether the camera supports dewarp filters.</param>
          /// <returns>DewarpAttributes.</returns>
          private static DewarpAttributes GetDewarpAttributes(CameraModel cameraDO, bool supportsDewarp)
          {
              // With lens parameters, their X, Y and Z radial distortion values are copied;
              // without them, dewarp is off and all three are 0.
              if (cameraDO.Capabilities.LensParameters != null)
              {
                  return new DewarpAttributes(
                      supportsDewarp,
                      cameraDO.Capabilities.LensParameters.RadialDistortionX,
                      cameraDO.Capabilities.LensParameters.RadialDistortionY,
                      cameraDO.Capabilities.LensParameters.RadialDistortionZ);
              }

              return new DewarpAttributes(
                  false,
                  0,
                  0,
                  0);
          }

          /// <summary>
          /// Gets the trigger name for an TelvonexExportAttributes structure.
          /// </summary>
          /// <param name="ruleInfo">RuleInfo containing the trigger name.</param>
          /// <returns>The trigger name.</returns>
          private static string GetTriggerNameAttribute(RuleInfoViewModel ruleInfo)
          {
              // A missing rule and any rule type not listed below both give an empty trigger name.
              if (ruleInfo == null)
              {
                  return string.Empty;
              }

              switch (ruleInfo.RuleType)
              {
                  case WindowsClientApi.Services.RuleHandling.RuleType.Customizable:
                      return "ACS_Customizable";
                  case WindowsClientApi.Services.RuleHandling.RuleType.MotionDetection:
                      return "ACS_Motion";
                  case WindowsClientApi.Services.RuleHandling.RuleType.Manual:
                      return "ACS_Manual";
                  case WindowsClientApi.Services.RuleHandling.RuleType.Continuous:
                      return "ACS_Continuous";
                  case WindowsClientApi.Services.RuleHandling.RuleType.Failover:
                      return "ACS_Failover";
                  default:
                      return string.Empty;
              }
          }

          private static AsfDigitalSignatureAttributes GetAsfSignatureAttributes(DigitalSignatureAttributes digitalSignatureAttributes)
          {
              return digitalSignatureAttributes == null ? null : new AsfDigitalSignatureAttributes(digitalSignatureAttributes.Password);
          }
      }
  }
