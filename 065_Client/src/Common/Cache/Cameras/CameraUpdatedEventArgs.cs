/*
 * Carries the ids of changed cameras to event handlers; only the model constructor also sets
 * Camera, deriving the single id from that model.
 */
using Client.Common.Cameras.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Client.Common.Cache.Cameras
{
    public sealed class CameraUpdatedEventArgs : EventArgs
    {
        public CameraUpdatedEventArgs(CameraId cameraId) : this(new[] { cameraId }) { }

        public CameraUpdatedEventArgs(IEnumerable<CameraId> cameraIds)
        {
            // A null sequence gives an empty list, and ToList copies the input, so later changes
            // to the caller's sequence do not show here.
            CameraIds = (cameraIds ?? Array.Empty<CameraId>()).ToList().AsReadOnly();
        }

        public CameraUpdatedEventArgs(CameraModel cameraModel) : this(new[] { new CameraId(cameraModel) })
        {
            Camera = cameraModel;
        }

        public IReadOnlyList<CameraId> CameraIds { get; }

        public CameraModel Camera { get; }
    }
}
