/*
 * Event data describing a new size for either a render surface or a snapshot. Each constructor
 * sets only one identifier, leaving SurfaceId null or SnapshotId as Guid.Empty.
 */
using System.Windows;
using Telvonex.MediaEngine.Services.Rendering;

namespace Telvonex.MediaEngine.UI;

public class VideoGeometryChangedEventArgs : EventArgs
{
    public VideoGeometryChangedEventArgs(RenderSurfaceId surfaceId, Size newSize)
    {
        this.SurfaceId = surfaceId;
        this.NewSize = newSize;
    }

    public VideoGeometryChangedEventArgs(Guid snapshotId, Size newSize)
    {
        this.SnapshotId = snapshotId;
        this.NewSize = newSize;
    }

    public RenderSurfaceId? SurfaceId { get; }

    public Guid SnapshotId { get; }

    public Size NewSize { get; }
}
