/*
 * Contract for a disk-usage service over registered IBufferFileManager instances, with Start/Stop,
 * Register/Unregister and an OutOfDiskSpaceError event. It reports total usage, whether usage and
 * file count are within limit, and a base directory path. It can also run a limit check or a
 * leftover-file cleanup on demand.
 */
using System;
using Client.Recording.StreamBuffer.Private.DiskBuffering;

namespace Client.Recording.StreamBuffer
{
    public interface IDiskSpaceMonitorService
    {
        event EventHandler<EventArgs> OutOfDiskSpaceError;
        long TotalDiskUsage { get; }
        bool IsDiskUsageAndFileCountWithinLimit { get; }
        string BaseDirectoryPath { get; }
        void Start();
        void Stop();
        void Register(IBufferFileManager bufferFileManager);
        void Unregister(IBufferFileManager bufferFileManager);
        void TriggerDiskLimitCheck();
        void FindAndDeleteLeftoverFiles();
    }
}
