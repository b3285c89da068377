/*
 * Runs a smart motion search over a set of recordings and streams matches to the caller through a
 * shared partial result. SearchAsync first keeps only the recordings whose camera and server match
 * the search configuration and writes an audit entry. It then starts two branches at once and
 * waits for both. Recordings flagged as having metadata go to the metadata search service, and the
 * rest go to the image motion search service. Both branches draw progress from one aggregator and
 * report into the same partial result. Cancellation ends the search quietly with a log line.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Client.Common.AuditLogging;
using Client.Common.Cache;
using Client.Configuration.Cameras.ScheduledExport.Data;
using Client.Recording.WorkspaceRecordings.SmartSearch.Private.Metadata;
using Client.Recording.WorkspaceRecordings.SmartSearch.Private.Video;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private
{
    [SingleInstance]
    public class SmartSearchService : ISmartSearchService
    {
        private readonly IImageMotionSearchService imageSearchService;
        private readonly IMetadataSearchService metadataSearchService;
        private readonly ICacheService cacheService;
        private readonly IAuditLogService auditLogService;

        public SmartSearchService(IImageMotionSearchService imageSearchService, IMetadataSearchService metadataSearchService, IAuditLogService auditLogService, ICacheService cacheService)
        {
            this.imageSearchService = imageSearchService;
            this.metadataSearchService = metadataSearchService;
            this.auditLogService = auditLogService;
            this.cacheService = cacheService;
        }

        public async System.Threading.Tasks.Task SearchAsync(MotionSearchParameters searchParameters, IPartialResult<SmartSearchResult> partialResult, Telvonex.Core.Threading.IProgress<int> progress, CancellationToken ct)
        {
            Parameter.RequiresNotNull(searchParameters, nameof(searchParameters));
            Parameter.RequiresNotNull(partialResult, nameof(partialResult));
            Parameter.RequiresNotNull(progress, nameof(progress));

            // Narrowing happens once, before the split by HasMetadata, so recordings of other
            // cameras reach neither branch and each remaining recording goes to exactly one
            // branch.
            var refinedSearchParameters = RefineSearchToRecordingsMatchingCamera(searchParameters);
            // Each branch calls GetProgress on this one aggregator, so both feed the caller's
            // single progress sink.
            ProgressAggregator progressAggregator = new ProgressAggregator(progress);
            // The audit entry is posted before either search starts, using the configuration from
            // the caller's parameters.
            AuditLog(searchParameters.SmartSearchConfiguration);
            // Both async methods are invoked while the list is built, so the two branches run
            // concurrently and may report results into partialResult in any interleaving.
            var tasks = new List<System.Threading.Tasks.Task>()
            {
                SearchRecordingsUsingMetadataAsync(refinedSearchParameters, partialResult, progressAggregator, ct),
                SearchRecordingsRequiringImageAnalysisAsync(refinedSearchParameters, partialResult, progressAggregator, ct)
            };

            // Cancellation raised by either branch is logged and swallowed, so the caller sees
            // normal completion; any other exception, such as a SmartSearchException from the
            // image branch, propagates.
            try
            {
                await System.Threading.Tasks.TaskEx.WhenAll(tasks);
            }
            catch (OperationCanceledException)
            {
                Log.Info("Smart search canceled.");
            }
        }

        async private System.Threading.Tasks.Task SearchRecordingsUsingMetadataAsync(MotionSearchParameters searchParameters, IPartialResult<SmartSearchResult> partialResult, ProgressAggregator progressAggregator, CancellationToken ct)
        {
            // Selects by Recording.HasMetadata; the complementary set is handled by
            // SearchRecordingsRequiringImageAnalysisAsync.
            var recordingsWithMetadata = searchParameters.Recordings.Where(RecordingHasMetadata).ToList();
            if (!recordingsWithMetadata.Any())
            {
                Log.Debug("No recordings with metadata.");
                return;
            }

            Log.Debug("Metadata smart search will be done for {0} recordings.", recordingsWithMetadata.Count);
            var specificMetadataSearchParameters = RefineSearchParams(searchParameters, recordingsWithMetadata);

            // The metadata service receives only the configuration and the search interval; the
            // filtered recordings decide whether it is called at all and supply the logged count.
            await metadataSearchService.SearchAsync(specificMetadataSearchParameters.SmartSearchConfiguration, specificMetadataSearchParameters.SearchInterval, partialResult, progressAggregator.GetProgress(), ct);
        }

        async private System.Threading.Tasks.Task SearchRecordingsRequiringImageAnalysisAsync(MotionSearchParameters searchParameters, IPartialResult<SmartSearchResult> partialResult, ProgressAggregator progressAggregator, CancellationToken ct)
        {
            var recordingsWithoutMetadata = searchParameters.Recordings.Where(RecordingHasNoMetadata).ToList();
            if (!recordingsWithoutMetadata.Any())
            {
                Log.Debug("No recordings without metadata found.");
                return;
            }

            Log.Debug("Image based smart search will be done for {0} recordings.", recordingsWithoutMetadata.Count);
            var specificImageMotionSearchParameters = RefineSearchParams(searchParameters, recordingsWithoutMetadata);
            // The image branch passes the whole refined parameter object, so the image service
            // splits exactly these recordings into jobs.
            await imageSearchService.SearchAsync(specificImageMotionSearchParameters, partialResult, progressAggregator.GetProgress(), ct);
        }

        private static MotionSearchParameters RefineSearchToRecordingsMatchingCamera(MotionSearchParameters searchParameters)
        {
            // Example: with CameraId 5 and ServerId 2 in the configuration, a recording of camera
            // 5 on server 3 is dropped, because both ids must match.
            var recordingsWithoutMetadata = FilterRecordingsMatchingCameraConfiguration(searchParameters, searchParameters.Recordings);

            return RefineSearchParams(searchParameters, recordingsWithoutMetadata);
        }

        private static bool RecordingHasNoMetadata(RecordingViewModel recording)
        {
            return !recording.Recording.HasMetadata;
        }

        private static bool RecordingHasMetadata(RecordingViewModel recording)
        {
            return recording.Recording.HasMetadata;
        }

        private static MotionSearchParameters RefineSearchParams(MotionSearchParameters oldParameters, IEnumerable<RecordingViewModel> refinedRecordings)
        {
            // Builds a new parameter object instead of changing the old one, keeping the
            // configuration and interval and swapping in the given recordings.
            return new MotionSearchParameters(oldParameters.SmartSearchConfiguration, refinedRecordings, oldParameters.SearchInterval);
        }

        private static IEnumerable<RecordingViewModel> FilterRecordingsMatchingCameraConfiguration(MotionSearchParameters searchParameters, IEnumerable<RecordingViewModel> recordingsWithoutMetadata)
        {
            var cameraId = searchParameters.SmartSearchConfiguration.CameraId;
            var serverId = searchParameters.SmartSearchConfiguration.ServerId;
            var matchingRecordings = recordingsWithoutMetadata
                .Where(i => i.Camera.Id == cameraId && i.Camera.ServerId == serverId);

            // ToList evaluates the filter once, so the two later Where passes walk a fixed list
            // and do not re-run this predicate.
            return matchingRecordings.ToList();
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "config", Justification = "Parameter is never null here...")]
        private void AuditLog(SmartSearchConfiguration config)
        {
            // The camera cache is fetched per server, and the camera is looked up by the combined
            // camera and server id whose name goes into the entry.
            var cache = cacheService.GetCache<Client.Common.ICameraCache>(config.ServerId);
            var camId = new Common.CameraId(config.CameraId, config.ServerId);
            var camModel = cache.FindById(camId);
            // The entry is stamped with the current UTC time and filed under the configuration's
            // server id.
            auditLogService.PostAuditLog(config.ServerId, DateTime.UtcNow, null, WindowsClientApi.Common.LogHandling.Dtos.LogType.ExportRecordingsFromCameras, WindowsClientApi.Common.LogHandling.Dtos.LogKey.Camera, camModel.Name);
        }

    }
}
