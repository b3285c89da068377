/*
 * Keeps an in-memory cache of bookmark snapshot bitmaps keyed by camera id and exact time, bounded
 * by a total byte size and an entry count. GetSnapshotAsync returns a cached bitmap and renews its
 * timestamp on a hit. On a miss it grabs a new bitmap through the snapshot updater, for a
 * recording built by the view model provider on the selected server. It then evicts the oldest
 * entries until the new one fits and stores it. TotalSize follows the dictionary under a lock at
 * each add and removal.
 */
namespace Client.Recording.Bookmarks.Private
{
    #region Using Directives

    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Media.Imaging;

    using Telvonex.ClientCommunication.Servers;

    using Client.Recording.FrameGrabber;

    using WindowsClientApi.Video.Recording;

    #endregion

    internal class BookmarksSnapshotService : IBookmarkSnapshotService
    {
        #region Fields

        private readonly ISnapshotUpdater snapshotUpdater;

        private readonly IRecordingViewModelProvider recordingViewModelProvider;

        private readonly IServerSelectionService serverSelectionService;

        /// <summary>
        /// The concurrent dictionary lets several callers look up, add and remove entries at once.
        /// </summary>
        private readonly ConcurrentDictionary<SnapshotKey, SnapshotData> dictionary;

        /// <summary>
        /// Guards TotalSize, which the dictionary does not track itself.
        /// </summary>
        private readonly object totalSizeLock = new object();

        #endregion

        #region Constructors and Destructors

        public BookmarksSnapshotService(
            ISnapshotUpdater snapshotUpdater,
            IRecordingViewModelProvider recordingViewModelProvider,
            IServerSelectionService serverSelectionService)
        {
            this.snapshotUpdater = snapshotUpdater;
            this.recordingViewModelProvider = recordingViewModelProvider;
            this.serverSelectionService = serverSelectionService;
            this.dictionary = new ConcurrentDictionary<SnapshotKey, SnapshotData>();
            // Defaults are 1,048,576 bytes of pixel data and 10 snapshots; both can be set
            // afterwards.
            this.MaxTotalSizeInBytes = 1024 * 1024;
            this.MaxSnapshotCount = 10;
        }

        #endregion

        #region Properties

        internal int SnapshotCount
        {
            get
            {
                return this.dictionary.Count;
            }
        }

        internal long TotalSize { get; private set; }

        internal long MaxTotalSizeInBytes { get; set; }

        internal int MaxSnapshotCount { get; set; }

        #endregion

        #region Public Methods and Operators

        public async Task<BitmapSource> GetSnapshotAsync(int? cameraId, DateTime time, int recordingId)
        {
            if (!cameraId.HasValue)
            {
                return null;
            }

            var key = new SnapshotKey(cameraId.Value, time);
            SnapshotData data;
            if (this.dictionary.TryGetValue(key, out data))
            {
                // A hit renews DateCreated, moving the entry to the back of the eviction order, so
                // the least recently used snapshot is removed first.
                data.Refresh();
                return data.Bitmap;
            }

            var bitmapSource =
                await
                this.snapshotUpdater.GrabSnapshotAsync(
                    this.recordingViewModelProvider.Provide(
                        cameraId.Value, time, recordingId, this.serverSelectionService.SelectedServerId),
                    time,
                    true);
            data = new SnapshotData(bitmapSource, key);
            // Eviction runs before the add so the new entry fits. Each 320x240 snapshot at 24 bits
            // per pixel is 230,400 bytes, so four take 921,600. A fifth would reach 1,152,000,
            // over 1,048,576, so the oldest is removed first.
            this.CleanUp(data);
            // TotalSize grows only when the add succeeds; if another caller stored the same key
            // meanwhile, this bitmap is still returned but not counted.
            if (this.dictionary.TryAdd(key, data))
            {
                lock (this.totalSizeLock)
                {
                    this.TotalSize += data.BitmapByteSize;
                }
            }

            return bitmapSource;
        }

        #endregion

        #region Methods

        private void CleanUp(SnapshotData data)
        {
            IEnumerator<SnapshotData> enumerator = null;
            // Stops once the new entry fits or nothing is left. A bitmap over the byte limit by
            // itself, such as 640x480 at 32 bits per pixel (1,228,800 bytes), empties the cache
            // and is then stored anyway.
            while (this.IsExceedingLimits(data) && this.dictionary.Count > 0)
            {
                if (enumerator == null)
                {
                    // The ordering is a snapshot taken again only when it runs out, so each pass of
                    // the loop moves on to the next oldest entry instead of sorting again.
                    enumerator = this.dictionary.Values.OrderBy(d => d.DateCreated).GetEnumerator();
                }

                if (!enumerator.MoveNext())
                {
                    enumerator = null;
                    continue;
                }
                SnapshotData removedData;
                // If another caller already removed this entry, TryRemove fails and the size is
                // not subtracted twice.
                if (this.dictionary.TryRemove(enumerator.Current.Key, out removedData))
                {
                    lock (this.totalSizeLock)
                    {
                        this.TotalSize -= enumerator.Current.BitmapByteSize;
                    }
                }
            }
        }

        /// <summary>
        /// Tests the state as if the new entry were already added: at most MaxSnapshotCount entries
        /// remain after the add, so with 10 stored the oldest is evicted.
        /// </summary>
        private bool IsExceedingLimits(SnapshotData data)
        {
            return this.TotalSize + data.BitmapByteSize > this.MaxTotalSizeInBytes
                   || this.SnapshotCount + 1 > this.MaxSnapshotCount;
        }

        #endregion

        /// <summary>
        /// Two keys are equal when camera id and time match exactly; the hash XORs both parts,
        /// consistent with Equals.
        /// </summary>
        private class SnapshotKey
        {
            #region Constructors and Destructors

            public SnapshotKey(int cameraId, DateTime time)
            {
                this.CameraId = cameraId;
                this.Time = time;
            }

            #endregion

            #region Properties

            private int CameraId { get; set; }

            private DateTime Time { get; set; }

            #endregion

            #region Public Methods and Operators

            public override bool Equals(object obj)
            {
                var other = obj as SnapshotKey;
                return other != null && this.CameraId == other.CameraId && this.Time == other.Time;
            }

            public override int GetHashCode()
            {
                return this.CameraId.GetHashCode() ^ this.Time.GetHashCode();
            }

            #endregion
        }

        private class SnapshotData
        {
            #region Constructors and Destructors

            public SnapshotData(BitmapSource bitmap, SnapshotKey key)
            {
                this.Bitmap = bitmap;
                this.Key = key;
                this.DateCreated = DateTime.Now;
            }

            #endregion

            #region Properties

            public DateTime DateCreated { get; private set; }

            public BitmapSource Bitmap { get; private set; }

            public SnapshotKey Key { get; private set; }

            /// <summary>
            /// Size of the uncompressed pixels, height times width times bits per pixel divided by
            /// 8; a null bitmap counts as zero bytes.
            /// </summary>
            public long BitmapByteSize
            {
                get
                {
                    return this.Bitmap != null
                               ? this.Bitmap.PixelHeight * this.Bitmap.PixelWidth * this.Bitmap.Format.BitsPerPixel
                                 / 8
                               : 0;
                }
            }
            #endregion

            #region Public Methods and Operators

            public void Refresh()
            {
                this.DateCreated = DateTime.Now;
            }

            #endregion
        }
    }
}
