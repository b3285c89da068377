using System;
using System.Windows;
using Telvonex.MediaEngine.Services.Rendering;

namespace Client.Common.RenderWindow
{
	/// <summary>
	/// Arguments for the event when the video size changes.
	/// </summary>
	public class VideoGeometryChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the VideoGeometryChangedEventArgs class.
		/// </summary>
		/// <param name="surfaceId">The surface id.</param>
		/// <param name="newSize">The new Size of the video.</param>
		public VideoGeometryChangedEventArgs( RenderSurfaceId surfaceId, Size newSize )
		{
			// Exactly one of SurfaceId and SnapshotId is set. The other keeps its default, which
			// is how handlers tell a live surface from a snapshot.
			this.SurfaceId = surfaceId;
			this.NewSize = newSize;
		}

		/// <summary>
		/// Initializes a new instance of the VideoGeometryChangedEventArgs class.
		/// </summary>
		/// <param name="snapshotId">The snapshot id.</param>
		/// <param name="newSize">The new Size of the video.</param>
		public VideoGeometryChangedEventArgs( Guid snapshotId, Size newSize )
		{
			// The snapshot form leaves SurfaceId null.
			this.SnapshotId = snapshotId;
			this.NewSize = newSize;
		}

		/// <summary>
		/// Gets the surface id on which video geometry changed. Is always null if SnapshotId is set.
		/// </summary>
		public RenderSurfaceId SurfaceId { get; }

		/// <summary>
		/// Gets the snapshot id that the video geometry changed for. Is always empty if SurfaceId is set.
		/// </summary>
		public Guid SnapshotId { get; }

		/// <summary>
		/// Gets the new size of the video.
		/// </summary>
		public Size NewSize { get; }
	}
}
