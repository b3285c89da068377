/*
 * Builds CameraStreamingViewModel items for a camera collection: each camera first gets a cleared
 * placeholder, then a batch load asks the media profile service for per-camera configurations and
 * turns each delivered dto into a filled model. Results go out one camera at a time through the
 * onCameraLoaded callback, and UpdateItem copies streaming fields from a fresh model into the one
 * already held. A record of which cameras got data is shared between the per-dto callback and the
 * code after the await. It decides which cameras still need a default model, so every camera with
 * an Id gets some model unless cancellation intervenes.
 */
namespace Client.Configuration.Cameras.MediaProfiles
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core;
    using Telvonex.Core.Logging;
    using Telvonex.UI.UIDispatcher;

    using CA.Core.Remoting;

    using Client.Common;
    using Client.Common.Cache;
    using Client.Common.Cache.Cameras;
    using Client.Common.Cameras.Data;
    using Client.Common.Snapshots;

    using WindowsClientApi.Streaming.MediaStreaming;

    public class CameraStreamingConcurrentObservableCollection : CameraConcurrentObservableBaseCollection<CameraStreamingViewModel>
    {
        private readonly IMediaProfileService mediaProfileService;
        /// <summary>
        /// All models in this class come from this factory; each result is then filled or cleared
        /// by the method that asked for it.
        /// </summary>
        private readonly Func<CameraModel, CameraStreamingViewModel> modelProvider;
        
        public CameraStreamingConcurrentObservableCollection(
            ICacheService cacheService,
            ICameraCacheService cameraCacheService,
            IMediaProfileService mediaProfileService,
            IServerInformationService serverInformationService,
            IDispatcherService dispatcherService,
            Func<CameraModel, CameraStreamingViewModel> modelProvider) : base(cacheService, cameraCacheService, serverInformationService, dispatcherService)
        {
            this.mediaProfileService = mediaProfileService;
            this.modelProvider = modelProvider;
        }
        
        /// <summary>
        /// Placeholder used before streaming data arrives: it is marked not ready for
        /// configuration, with both audio flags off and all media profile data null.
        /// </summary>
        protected override CameraStreamingViewModel GetInitialCameraModel(CameraModel camera)
        {
            var cameraStreamingViewModel = this.modelProvider(camera);
            cameraStreamingViewModel.IsReadyForConfiguration = false;
            cameraStreamingViewModel.IsMicrophoneEnabled = false;
            cameraStreamingViewModel.IsSpeakerEnabled = false;
            cameraStreamingViewModel.MediaProfileConfigurationsDto = null;
            cameraStreamingViewModel.AverageBitrateValuesDto = null;
            cameraStreamingViewModel.MediaProfileContainer = null;
            
            return cameraStreamingViewModel;
        }

        /// <summary>
        /// Copies streaming fields onto the existing item instead of replacing it, so whoever holds
        /// oldItem sees the new values. IsReadyForConfiguration is not copied. LiveViewSettings is
        /// taken only when both items have a Camera and the new settings are non-null, so null
        /// settings never overwrite existing ones.
        /// </summary>
        protected override void UpdateItem(CameraStreamingViewModel oldItem, CameraStreamingViewModel newItem)
        {
            oldItem.IsMicrophoneEnabled = newItem.IsMicrophoneEnabled;
            oldItem.IsSpeakerEnabled = newItem.IsSpeakerEnabled;
            oldItem.MediaProfileConfigurationsDto = newItem.MediaProfileConfigurationsDto;
            oldItem.AverageBitrateValuesDto = newItem.AverageBitrateValuesDto;
            oldItem.MediaProfileContainer = newItem.MediaProfileContainer;
            
            if (oldItem.Camera != null)
            {
                if (newItem.Camera?.LiveViewSettings != null)
                {
                    oldItem.Camera.LiveViewSettings = newItem.Camera.LiveViewSettings;
                }
            }
        }
        
        protected override async Task LoadCameraDataAsync(IReadOnlyList<CameraModel> cameras, Action<CameraStreamingViewModel> onCameraLoaded, CancellationToken ct)
        {
            // Nothing to request, so the method returns without calling onCameraLoaded.
            if (cameras == null || cameras.Count == 0)
            {
                return;
            }

            // The first camera's server is used only in log messages and stands for the whole
            // batch.
            var serverId = cameras[0].ServerId;
            Log.Debug("Loading streaming data for {0} cameras on server {1}", cameras.Count, serverId);

            // Build dictionary for O(1) lookups instead of O(n) linear search per callback
            var cameraIdDictionary = cameras
                .Where(c => c.Id.HasValue)
                .ToDictionary(c => c.Id.Value);

            // Track which cameras received data (for detecting missing cameras after callback)
            var camerasWithMediaProfile = new ConcurrentDictionary<int, bool>();

            // Cameras with no Id are filtered out here and in the dictionary, so they are never
            // requested and never receive even a default model. ToDictionary above throws
            // ArgumentException on a duplicate Id, before the try block, so that error reaches the
            // caller.
            var cameraIdList = cameras
                .Where(c => c.Id.HasValue)
                .Select(c => new CameraId(c))
                .ToList();

            // Reached when every camera lacks an Id; the method returns without emitting anything.
            if (cameraIdList.Count == 0)
            {
                Log.Warn("No valid camera IDs found in batch for server {0}", serverId);
                return;
            }

            // Handles each MediaProfileConfigurationsDto the service delivers: it maps the dto
            // back to its camera, records the camera, and emits a built model. Any non-fatal error
            // while building or emitting is logged and replaced by a default model, so the tile
            // still gets a value.
            var remoteResults = new RemoteResults<MediaProfileConfigurationsDto>(dto =>
            {
                // After cancellation, late dtos are dropped and their cameras are not recorded.
                if (ct.IsCancellationRequested)
                {
                    Log.Debug("Ignoring streaming callback for camera {0} - operation cancelled", dto.CameraId);
                    return;
                }

                try
                {
                    // O(1) lookup instead of O(n) linear search
                    if (!cameraIdDictionary.TryGetValue(dto.CameraId, out var camera))
                    {
                        // A dto whose CameraId is not in this batch is dropped and does not count
                        // toward any camera.
                        Log.Warn("Received media profile for unknown camera {0}", dto.CameraId);
                        return;
                    }

                    // Track that this camera received data
                    camerasWithMediaProfile.TryAdd(dto.CameraId, true);

                    // The camera is recorded before the build, so a build failure is covered by
                    // the default in the catch below and not a second time by the fallback loop.
                    var cameraStreamingModel = BuildCameraStreamingModel(camera, dto);
                    onCameraLoaded(cameraStreamingModel);
                    Log.Trace("Camera {0} streaming data loaded successfully", dto.CameraId);
                }
                catch (Exception callbackException) when (callbackException.IsNotFatal())
                {
                    Log.Error("Failed to process media profile for camera {0}: {1}", dto.CameraId, callbackException);

                    // Emit default model to prevent hanging tiles on per-camera callback failure
                    if (cameraIdDictionary.TryGetValue(dto.CameraId, out var camera))
                    {
                        var defaultModel = GetDefaultCameraStreamingModel(camera);
                        onCameraLoaded(defaultModel);
                    }
                }
            });
            
            try
            {
                // Only cameras with Ids are requested; results come back through remoteResults,
                // not through the return value.
                await this.mediaProfileService.GetMediaProfileConfigurationsWithRemoteResultsAsync(cameraIdList, remoteResults, ct);

                // Wait for all registered results to complete
                await remoteResults.WhenPostedAsync(ct);

                // Fallback: emit default models for any cameras that didn't receive media profile data
                foreach (var camera in cameras.Where(c => c.Id.HasValue && !camerasWithMediaProfile.ContainsKey(c.Id.Value)))
                {
                    // Emitting of defaults stops as soon as cancellation is seen, and the
                    // remaining cameras get nothing.
                    if (ct.IsCancellationRequested)
                    {
                        break;
                    }

                    // Example: for cameras 1, 2 and 3 where dtos arrived only for 1 and 3, camera
                    // 2 alone gets a default here.
                    Log.Debug("Camera {0} did not receive media profile data - using defaults", camera.Id);
                    var defaultModel = GetDefaultCameraStreamingModel(camera);
                    onCameraLoaded(defaultModel);
                }

                Log.Debug("Completed loading streaming data for {0} cameras on server {1}", cameras.Count, serverId);
            }
            catch (OperationCanceledException)
            {
                // Rethrown so the caller sees the cancellation; no defaults are emitted on this
                // path.
                Log.Debug("Streaming data load cancelled for server {0}", serverId);
                throw;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Any other non-fatal failure is swallowed after defaults are emitted. Example: a
                // dto arrived for camera 1, then the call threw; cameras 2 and 3 are not in
                // camerasWithMediaProfile, so they get default models below and the method returns
                // normally.
                Log.Error("Failed to load streaming data for server {0}: {1}", serverId, ex);

                // After batch RPC failure, emit default models per-camera to prevent hanging tiles
                foreach (var camera in cameras.Where(c => c.Id.HasValue && !camerasWithMediaProfile.ContainsKey(c.Id.Value)))
                {
                    if (ct.IsCancellationRequested)
                    {
                        break;
                    }

                    var defaultModel = GetDefaultCameraStreamingModel(camera);
                    onCameraLoaded(defaultModel);
                }
            }
        }
        
        /// <summary>
        /// Fills a new model from the dto; called only from the per-dto callback.
        /// </summary>
        private CameraStreamingViewModel BuildCameraStreamingModel(CameraModel camera, MediaProfileConfigurationsDto mediaProfileDto)
        {
            var model = this.modelProvider(camera);
            UpdateStreamingModelProperties(model, mediaProfileDto);
            return model;
        }
        
        private void UpdateStreamingModelProperties(CameraStreamingViewModel cameraStreamingViewModel, MediaProfileConfigurationsDto mediaProfileDto)
        {
            cameraStreamingViewModel.MediaProfileConfigurationsDto = mediaProfileDto;
            cameraStreamingViewModel.AverageBitrateValuesDto = mediaProfileDto.AverageBitrateValues;
            // The microphone counts as on when either live-view audio or recording audio is on.
            cameraStreamingViewModel.IsMicrophoneEnabled = mediaProfileDto.LiveViewAudio || mediaProfileDto.RecordAudio;
            // The speaker is on with a speaker device id or at least one id in AamSpeakerIds. A
            // null list makes the comparison null > 0, which is false. Example: SpeakerDeviceId
            // null and AamSpeakerIds empty gives false.
            cameraStreamingViewModel.IsSpeakerEnabled = mediaProfileDto.SpeakerDeviceId != null || mediaProfileDto.AamSpeakerIds?.Count > 0;
            cameraStreamingViewModel.MediaProfileContainer = Converter.ConvertToMediaProfileContainer(mediaProfileDto);

            // The converted settings are written to the CameraModel, not to the view model. The
            // step is skipped when the model has no Camera.
            if (cameraStreamingViewModel.Camera != null)
            {
                cameraStreamingViewModel.Camera.LiveViewSettings =
                    Converter.ConvertToLiveViewSettings(mediaProfileDto.LiveViewSettingsDto);
            }
        }

        /// <summary>
        /// Creates a default CameraStreamingViewModel with null streaming data.
        /// Used as fallback when actual streaming data cannot be loaded, preventing hanging UI tiles.
        /// </summary>
        private CameraStreamingViewModel GetDefaultCameraStreamingModel(CameraModel camera)
        {
            // Unlike the initial placeholder, IsReadyForConfiguration is left as the factory set
            // it. Unlike a built model, the Camera's LiveViewSettings are not touched.
            var model = this.modelProvider(camera);
            // Set all streaming properties to null/default values
            model.IsMicrophoneEnabled = false;
            model.IsSpeakerEnabled = false;
            model.MediaProfileConfigurationsDto = null;
            model.AverageBitrateValuesDto = null;
            model.MediaProfileContainer = null;

            return model;
        }
            
    }
}
