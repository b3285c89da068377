/*
 * Turns camera models from a cache into Camera values built from id, server id and name, creating
 * the list eagerly.
 */
using System.Collections.Generic;
using System.Linq;
using Client.Common.Cameras.Data;

namespace Client.Common.Cameras
{
    public static class Convert
    {
        public static IReadOnlyList<Camera> To(IEnumerable<CameraModel> cameras)
        {
            return cameras
                .Select(To)
                .ToList();
        }

        private static Camera To(CameraModel camera)
        {
            // Id.Value throws if a model has no id, so every model passed in must have one.
            return new Camera(camera.Id.Value, camera.ServerId, camera.Name);
        }
    }
}
