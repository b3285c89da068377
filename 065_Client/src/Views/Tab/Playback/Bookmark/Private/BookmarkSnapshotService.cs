using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.UIDispatcher;
using Client.Common;
using Client.Common.Snapshots;
using WindowsClientApi.Video.RecordingSnapshot;

namespace Client.Views.Tab.Playback.Bookmark.Private;

/// <summary>
/// Service for getting snapshots for the information view in the timeline
/// </summary>
[SingleInstance]
internal class BookmarkSnapshotService : IRecordingInformationSnapshotService
{
    private readonly IRecordingSnapshotService recordingSnapshotService;
    private readonly IDispatcherService dispatcherService;
    private readonly object totalSizeLock = new object();
    /// <summary>
    /// Keyed by camera and exact time. Failed fetches are cached too, with a null bitmap and size
    /// 0, so they are not requested again.
    /// </summary>
    private readonly ConcurrentDictionary<SnapshotKey, SnapshotData> dictionary;

    public BookmarkSnapshotService(
        IRecordingSnapshotService recordingSnapshotService,
        IDispatcherService dispatcherService)
    {
        this.recordingSnapshotService = recordingSnapshotService;
        this.dispatcherService = dispatcherService;
        dictionary = new ConcurrentDictionary<SnapshotKey, SnapshotData>();

        // 1 MiB. For example, 320×240 at 32 bits per pixel is 307,200 bytes, so three such
        // snapshots fit.
        MaxTotalSizeInBytes = 1048576; // 1MB
        MaxSnapshotCount = 10;
    }

    internal int SnapshotCount => dictionary.Count;

    internal long TotalSize { get; private set; }

    /// <summary>
    /// The maximum number of snapshots, when no more are allowed the least used will be removed first
    /// </summary>
    internal int MaxSnapshotCount { get; set; }

    /// <summary>
    /// The maximum total byte size for all snapshots, when the limit is reached the least used will be removed first
    /// </summary>
    internal long MaxTotalSizeInBytes { get; set; }

    /// <summary>
    /// Returns the snapshot for the camera id and time
    /// </summary>
    /// <param name="cameraId">The camera owning the image</param>
    /// <param name="serverId"></param>
    /// <param name="time">The timestamp of the image to fetch</param>
    /// <param name="ct">Cancellation token.</param>
    /// <returns>Snapshot if found or null if not</returns>
    public async Task<BitmapSource?> GetSnapshotAsync(int? cameraId, ServerId serverId, DateTime time, CancellationToken ct)
    {
        if (cameraId == null)
        {
            return null;
        }

        var key = new SnapshotKey(cameraId.Value, time);
        // A hit refreshes DateCreated, so eviction removes the least recently used entry first.
        if (dictionary.TryGetValue(key, out SnapshotData data))
        {
            data.Refresh();
            return data.Bitmap;
        }

        // Concurrent misses for the same key both fetch. Only the first TryAdd is stored and
        // counted in TotalSize.
        var snapshotData = await recordingSnapshotService.GetSnapshotAsync(
            serverId,
            cameraId.Value,
            SnapshotQualityRequestDto.Medium,
            time,
            forward: true,
            ensureIFrame: true,
            ct);

        var bitmap = snapshotData?.Bitmap;

        data = new SnapshotData(bitmap, key);
        CleanUp(data);
        if (dictionary.TryAdd(key, data))
        {
            lock (totalSizeLock)
            {
                // The size is read through the dispatcher because a BitmapSource may be bound to
                // the UI thread.
                TotalSize += dispatcherService.DispatchOnUIThread(() => data.BitmapByteSize);
            }
        }

        return bitmap;
    }

    private void CleanUp(SnapshotData data)
    {
        // Limits are checked as if the new entry were already added, counting its bytes and one
        // more entry.
        if (!IsExceedingLimits(data))
        {
            return;
        }

        // Remove the least used cached bitmaps until we are below the size limit
        foreach (var snapshot in dictionary.Values.OrderBy(d => d.DateCreated).ToList())
        {
            // An entry larger than the whole size limit empties the cache and is still stored
            // afterwards.
            if (!IsExceedingLimits(data))
            {
                break;
            }

            // If another caller already removed the entry, TotalSize is left unchanged.
            if (dictionary.TryRemove(snapshot.Key, out _))
            {
                lock (totalSizeLock)
                {
                    TotalSize -= dispatcherService.DispatchOnUIThread(() => snapshot.BitmapByteSize);
                }
            }
        }
    }

    private bool IsExceedingLimits(SnapshotData data)
    {
        // With MaxSnapshotCount at 10, adding an eleventh entry evicts the oldest.
        return TotalSize + dispatcherService.DispatchOnUIThread(() => data.BitmapByteSize) > MaxTotalSizeInBytes || (SnapshotCount + 1) > MaxSnapshotCount;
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

        public override int GetHashCode()
        {
            // Equal keys give equal hashes. DateTime equality compares ticks and ignores Kind.
            return CameraId.GetHashCode() ^ Time.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is SnapshotKey entry))
            {
                return false;
            }

            if (CameraId != entry.CameraId)
            {
                return false;
            }

            if (!Time.Equals(entry.Time))
            {
                return false;
            }

            return true;
        }
    }

    private class SnapshotData
    {
        public SnapshotData(BitmapSource? bitmap, SnapshotKey key)
        {
            Bitmap = bitmap;
            Key = key;
            DateCreated = DateTime.Now;
        }

        public DateTime DateCreated { get; private set; }

        public BitmapSource? Bitmap { get; private set; }

        public SnapshotKey Key { get; private set; }

        /// <summary>
        /// For example, 640×480 at 24 bits per pixel is 640 × 480 × 24 / 8 = 921,600 bytes. A null
        /// bitmap counts as 0 bytes.
        /// </summary>
        public long BitmapByteSize => Bitmap != null ? Bitmap.PixelHeight * Bitmap.PixelWidth * Bitmap.Format.BitsPerPixel / 8 : 0;

        public void Refresh()
        {
            DateCreated = DateTime.Now;
        }
    }
}
