/*
 * Caches bookmark snapshot bitmaps keyed by camera id and time, and fetches misses from the
 * recording snapshot service at medium quality. Before a new entry is stored, CleanUp evicts
 * entries in order of oldest DateCreated until both the byte limit and the count limit leave room.
 * A cache hit resets DateCreated, so the least recently used entries go first. TotalSize tracks
 * the sum of stored bitmap sizes under a lock, while the dictionary itself is concurrent.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Client.Common.Snapshots;
using WindowsClientApi.Video.RecordingSnapshot;

namespace Client.Recording.Bookmarks.Private
{
    [SingleInstance]
    internal class BookmarkSnapshotService : IBookmarkSnapshotService
    {
        private readonly IRecordingSnapshotService recordingSnapshotService;
        private readonly ConcurrentDictionary<SnapshotKey, SnapshotData> dictionary;
        private readonly object totalSizeLock = new object();

        public BookmarkSnapshotService(IRecordingSnapshotService recordingSnapshotService)
        {
            this.recordingSnapshotService = recordingSnapshotService;
            dictionary = new ConcurrentDictionary<SnapshotKey, SnapshotData>();
            // 2 to the 20th is 1,048,576 bytes. Both limits have internal setters, so they can be
            // changed after construction.
            MaxTotalSizeInBytes = (int)Math.Pow(2, 20); // 1 MB, 1 bookmark is about 50 - 100 kb.
            MaxSnapshotCount = 10; // limit of 10 bookmarks, with some margin.
        }

        internal int SnapshotCount => dictionary.Count;

        /// <summary>
        /// This is the sum of BitmapByteSize over the stored entries, and it changes only inside
        /// totalSizeLock.
        /// </summary>
        internal long TotalSize { get; private set; }

        // The maximum allowed size in bytes for the image cache
        internal long MaxTotalSizeInBytes { get; set; }

        internal int MaxSnapshotCount { get; set; }

        public async Task<BitmapSource> GetSnapshotAsync(
            int? cameraId,
            ServerId serverId,
            DateTime time,
            CancellationToken ct)
        {
            // Without a camera id no key can be built, so there is no lookup or fetch and null is
            // returned.
            if (!cameraId.HasValue)
            {
                return null;
            }

            var key = new SnapshotKey(cameraId.Value, time);
            if (dictionary.TryGetValue(key, out SnapshotData snapshot))
            {
                // A hit moves the entry's DateCreated to now, so recently shown snapshots are
                // evicted last.
                snapshot.Refresh();
                return snapshot.Bitmap;
            }

            // assume that the exact frame is always available at a bookmark time
            var getSnapshotTask = recordingSnapshotService.GetSnapshotAsync(
                serverId,
                cameraId.Value,
                SnapshotQualityRequestDto.Medium,
                time,
                true,
                ct,
                null);
            
            SnapshotBitmap snapshotBitmap = await getSnapshotTask;
            // A null result is stored too, with size zero, so that key is answered from the cache
            // while the entry stays.
            BitmapSource newBitmap = snapshotBitmap?.Bitmap;

            snapshot = new SnapshotData(newBitmap, key);
            // Eviction runs before the add and counts the new entry's size and slot, so the limits
            // leave room for it.
            CleanUp(snapshot);

            // TryAdd fails if another call stored the same key in the meantime. The size is then
            // not counted, but the fetched bitmap is still returned.
            if (dictionary.TryAdd(key, snapshot))
            {
                lock (totalSizeLock)
                {
                    TotalSize += snapshot.BitmapByteSize;
                }
            }

            return newBitmap;
        }

        /// <summary>
        /// This removes entries in DateCreated order, one per pass, until IsExceedingLimits is
        /// false or the dictionary is empty. When the sorted list runs out it is rebuilt. For
        /// example, with 10 entries and a limit of 10, 10 + 1 &gt; 10, so the oldest entry is
        /// removed, and then 9 + 1 fits.
        /// </summary>
        private void CleanUp(SnapshotData data)
        {
            IEnumerator<SnapshotData> enumerator = null;

            while (IsExceedingLimits(data) && dictionary.Count > 0)
            {
                // create enumerator of the dictionary sorted by DateCreated so that
                // the oldest entries get removed first.
                if (enumerator == null)
                {
                    // The sorted snapshot is taken again when it runs out, since other threads
                    // can add entries meanwhile.
                    enumerator = dictionary.Values.OrderBy(d => d.DateCreated).GetEnumerator();
                }

                if (!enumerator.MoveNext())
                {
                    enumerator = null;
                    continue;
                }
                // The size is subtracted only after a successful removal, so an entry already
                // removed by another thread is not subtracted twice.
                if (dictionary.TryRemove(enumerator.Current.Key, out SnapshotData removed))
                {
                    lock (totalSizeLock)
                    {
                        TotalSize -= enumerator.Current.BitmapByteSize;
                    }
                }

                // continue until there is room enough for new entry
            }
        }

        private bool IsExceedingLimits(SnapshotData data)
        {
            // Both checks include the incoming entry: TotalSize plus its bytes must stay within
            // MaxTotalSizeInBytes, and the count plus one within MaxSnapshotCount.
            return TotalSize + data.BitmapByteSize > MaxTotalSizeInBytes ||
                   SnapshotCount + 1 > MaxSnapshotCount;
        }

        private class SnapshotKey
        {
            public SnapshotKey(int cameraId, DateTime time)
            {
                CameraId = cameraId;
                Time = time;
            }

            private int CameraId { get; set; }

            private DateTime Time { get; set; }

            /// <summary>
            /// Equal keys share the camera id and time, so they get the same XOR hash, as
            /// dictionary lookup requires.
            /// </summary>
            public override int GetHashCode()
            {
                return CameraId.GetHashCode() ^ Time.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                if (obj is SnapshotKey key)
                {
                    if (CameraId == key.CameraId)
                    {
                        return Time.Equals(key.Time);
                    }
                }

                return false;
            }
        }

        private class SnapshotData
        {
            public SnapshotData(BitmapSource bitmap, SnapshotKey key)
            {
                Bitmap = bitmap;
                Key = key;
                // DateTime.Now, here and in Refresh, sets the age that decides eviction order.
                DateCreated = DateTime.Now;
            }

            public DateTime DateCreated { get; private set; }

            public BitmapSource Bitmap { get; private set; }
            public SnapshotKey Key { get; private set; }

            /// <summary>
            /// This is the uncompressed pixel size, and a null bitmap counts as 0. For example, 320
            /// by 240 at 24 bits per pixel gives 320 × 240 × 24 / 8 = 230,400 bytes.
            /// </summary>
            public long BitmapByteSize
            {
                get
                {
                    // Bits per pixel / 8 = bytes per pixel
                    return Bitmap == null ? 0 : Bitmap.PixelHeight *
                                                Bitmap.PixelWidth *
                                                Bitmap.Format.BitsPerPixel / 8;
                }
            }

            public void Refresh()
            {
                DateCreated = DateTime.Now;
            }
        }
    }
}
