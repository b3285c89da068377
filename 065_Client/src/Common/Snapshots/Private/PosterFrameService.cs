namespace Client.Common.Snapshots.Private
{
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;

    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;

    using Client.Common.Cameras.Data;

    using WindowsClientApi.Common;
    using WindowsClientApi.Video.LiveSnapshot;

    using RecordingMediaFrameDto = WindowsClientApi.Video.RecordingSnapshot.MediaFrameDto;

    /// <summary>
    /// Poster frames are the cameras' latest live frames (ISnapshotFacade), decoded on the client and kept per camera
    /// with the size the camera's video was last shown at.
    /// </summary>
    [SingleInstance]
    internal class PosterFrameService : IPosterFrameService
    {
        private readonly ISnapshotFacade snapshotFacade;
        private readonly ISnapshotDecodingService snapshotDecodingService;
        private readonly ConcurrentDictionary<CameraId, PosterFrame> cache = new ConcurrentDictionary<CameraId, PosterFrame>();
        private readonly ConcurrentDictionary<CameraId, Size> sizes = new ConcurrentDictionary<CameraId, Size>();

        public PosterFrameService(ISnapshotFacade snapshotFacade, ISnapshotDecodingService snapshotDecodingService)
        {
            this.snapshotFacade = snapshotFacade;
            this.snapshotDecodingService = snapshotDecodingService;
        }

        public PosterFrame GetCachedPosterFrame(CameraModel camera)
        {
            return this.cache.TryGetValue(new CameraId(camera), out var posterFrame) ? posterFrame : null;
        }

        public async Task<PosterFrame> GetPosterFrameAsync(CameraModel camera)
        {
            if (camera?.Id == null)
            {
                return null;
            }

            var cameraId = new CameraId(camera);
            var snapshots = await this.snapshotFacade.TryGetEncodedSnapshotsAsync(new[] { new IdDto(camera.ServerId, camera.Id.Value) }, CancellationToken.None).ConfigureAwait(false);
            var snapshot = snapshots?.FirstOrDefault(s => s != null && s.CameraId == camera.Id.Value);
            if (snapshot?.MediaFrame == null)
            {
                return null;
            }

            var mediaFrame = new RecordingMediaFrameDto
            {
                MajorFormat = snapshot.MediaFrame.MajorFormat,
                IsSyncPoint = snapshot.MediaFrame.IsSyncPoint,
                PreRoll = snapshot.MediaFrame.PreRoll,
                DateTime = snapshot.MediaFrame.DateTime,
                Data = snapshot.MediaFrame.Data
            };
            var bitmap = await this.snapshotDecodingService.DecodeFrameAsync(new SnapshotMediaFrame(cameraId, new List<RecordingMediaFrameDto> { mediaFrame }, snapshot.MediaType)).ConfigureAwait(false);
            if (bitmap?.Bitmap == null)
            {
                return null;
            }

            var posterFrame = new PosterFrame(bitmap.Bitmap, this.sizes.TryGetValue(cameraId, out var size) ? size : Size.Empty);
            this.cache[cameraId] = posterFrame;
            return posterFrame;
        }

        public void UpdateSize(CameraModel camera, Size size)
        {
            this.sizes[new CameraId(camera)] = size;
        }

        public void UpdateCameraSnapshot(CameraModel camera)
        {
            this.GetPosterFrameAsync(camera).ContinueWith(
                t => Log.Info("Poster frame of camera {0} not updated: {1}", camera.Name, t.Exception?.GetBaseException().Message),
                TaskContinuationOptions.OnlyOnFaulted);
        }

        public void RemoveFromCache(IEnumerable<CameraModel> cameras)
        {
            foreach (var camera in cameras)
            {
                this.cache.TryRemove(new CameraId(camera), out _);
                this.sizes.TryRemove(new CameraId(camera), out _);
            }
        }
    }
}
