/*
 * Caches recording snapshots for bookmarks in memory, keyed by camera id and time, so a repeated
 * request for the same camera and time is answered without another fetch. GetSnapshotAsync either
 * returns a cached bitmap and refreshes its timestamp, or fetches a medium-quality snapshot. After
 * a fetch it calls CleanUp to evict the least recently used entries until the new one fits, then
 * adds the entry and its size to TotalSize. TotalSize changes only under totalSizeLock, while the
 * dictionary itself is concurrent.
 */
namespace Client.Views.Navigation.Playback.Bookmarks.Private
{
    using System;
    using System.Collections.Concurrent;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Media.Imaging;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.DependencyInjection;

    using Client.Common.Snapshots;

    using WindowsClientApi.Video.RecordingSnapshot;

    using JetBrains.Annotations;

    [SingleInstance]
    internal class BookmarkSnapshotService : IRecordingInformationSnapshotService
    {
        #region Private fields

        private readonly IRecordingSnapshotService recordingSnapshotService;

        private readonly ConcurrentDictionary<SnapshotKey, SnapshotData> dictionary;
        private readonly object totalSizeLock = new object();

        #endregion Private fields

        #region Constructors

        public BookmarkSnapshotService(IRecordingSnapshotService recordingSnapshotService)
        {
            this.recordingSnapshotService = recordingSnapshotService;

            this.dictionary = new ConcurrentDictionary<SnapshotKey, SnapshotData>();
            // With 320x240 snapshots at 32 bits per pixel (307,200 bytes each), three fit in
            // 1,048,576 bytes. A fourth would bring the total to 1,228,800, so the oldest entry is
            // evicted.
            this.MaxTotalSizeInBytes = 1048576; // 1 MB
            // At most ten entries, because the count check in IsExceedingLimits includes the entry
            // about to be added.
            this.MaxSnapshotCount = 10;
        }

        #endregion Constructors

        #region Properties

        internal int SnapshotCount => this.dictionary.Count;

        internal long TotalSize { get; private set; }

        internal long MaxTotalSizeInBytes { get; set; }

        internal int MaxSnapshotCount { get; set; }

        #endregion Properties

        #region Public methods

        public async Task<BitmapSource> GetSnapshotAsync(int? cameraId, ServerId serverId, DateTime time, CancellationToken ct)
        {
            // A null camera id yields null and nothing is cached.
            if (!cameraId.HasValue)
            {
                return null;
            }

            SnapshotKey key = new SnapshotKey(cameraId.Value, time);

            if (this.dictionary.TryGetValue(key, out var data))
            {
                // A hit moves the entry's timestamp to now, so eviction removes the least recently
                // used entry rather than the first one added.
                data.Refresh();
                return data.Bitmap;
            }

            SnapshotBitmap snapshotBitmap = await this.recordingSnapshotService.GetSnapshotAsync(serverId, cameraId.Value, SnapshotQualityRequestDto.Medium, time, true, ct);
            // A null snapshot result is cached too, with BitmapByteSize 0, so later calls for the
            // same key return null without fetching.
            BitmapSource bitmap = snapshotBitmap?.Bitmap;
            data = new SnapshotData(bitmap, key);

            // Eviction runs before the add so that the limits hold once the new entry is in. If
            // the entry alone exceeds the size limit, every other entry is evicted and it is still
            // added.
            this.CleanUp(data);
            // TryAdd fails when another caller stored the same key in the meantime. Its size is
            // then not counted, but the freshly fetched bitmap is still returned.
            if (this.dictionary.TryAdd(key, data))
            {
                lock (this.totalSizeLock)
                {
                    this.TotalSize += data.BitmapByteSize;
                }
            }

            return bitmap;
        }

        #endregion Public methods

        #region Private methods

        private void CleanUp(SnapshotData data)
        {
            // Clean up if sizes would exceed criteria
            var enumerator = this.dictionary.Values.OrderBy(d => d.DateCreated).GetEnumerator();
            // Stopping on an empty dictionary ends the loop even when the new entry alone exceeds
            // MaxTotalSizeInBytes.
            while (this.IsExceedingLimits(data) && this.dictionary.Count > 0)
            {
                // The sorted copy can run out while other callers add entries, so take a new one.
                if (!enumerator.MoveNext())
                {
                    enumerator = this.dictionary.Values.OrderBy(d => d.DateCreated).GetEnumerator();
                    continue;
                }

                // Only a successful removal subtracts the size, so an entry already removed by
                // another caller is not subtracted twice.
                if (this.dictionary.TryRemove(enumerator.Current.Key, out _))
                {
                    lock (this.totalSizeLock)
                    {
                        this.TotalSize -= enumerator.Current.BitmapByteSize;
                    }
                }
            }
        }

        private bool IsExceedingLimits(SnapshotData data)
        {
            return this.TotalSize + data.BitmapByteSize > this.MaxTotalSizeInBytes ||
                   this.SnapshotCount + 1 > this.MaxSnapshotCount;
        }

        #endregion Private methods

        #region Nested types

        private class SnapshotKey
        {
            #region Constructors

            public SnapshotKey(int cameraId, DateTime time)
            {
                this.CameraId = cameraId;
                this.Time = time;
            }

            #endregion Constructors

            #region Properties

            private int CameraId { get; set; }

            private DateTime Time { get; set; }

            #endregion Properties

            #region Public methods

            /// <summary>
            /// XOR of the camera id and time hashes agrees with Equals, which compares the same two
            /// values; DateTime equality compares ticks and ignores Kind.
            /// </summary>
            public override int GetHashCode()
            {
                // ReSharper disable once NonReadonlyMemberInGetHashCode
                return this.CameraId.GetHashCode() ^ this.Time.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                var key = obj as SnapshotKey;
                if (key == null)
                {
                    return false;
                }

                if (this.CameraId != key.CameraId)
                {
                    return false;
                }

                return this.Time.Equals(key.Time);
            }

            #endregion Public methods
        }

        private class SnapshotData
        {
            public SnapshotData(BitmapSource bitmap, SnapshotKey key)
            {
                this.Bitmap = bitmap;
                this.Key = key;
                this.DateCreated = DateTime.Now;
            }

            #region Properties

            public DateTime DateCreated { get; private set; }

            public BitmapSource Bitmap { get; private set; }

            public SnapshotKey Key { get; private set; }

            /// <summary>
            /// Estimates uncompressed pixel size: 640x480 at 32 bits per pixel gives 640*480*32/8 =
            /// 1,228,800 bytes, and a null bitmap gives 0.
            /// </summary>
            public long BitmapByteSize => this.Bitmap?.PixelHeight * this.Bitmap?.PixelWidth * this.Bitmap?.Format.BitsPerPixel / 8 ?? 0;

            #endregion Properties

            #region Public methods

            public void Refresh()
            {
                this.DateCreated = DateTime.Now;
            }

            #endregion Public methods
        }

        #endregion Nested types
    }
}
