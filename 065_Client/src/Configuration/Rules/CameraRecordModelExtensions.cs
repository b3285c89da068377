using System.Collections.Generic;
using System.Linq;
using Client.Common.Cameras.Data;
using WindowsClientApi.Video.Cameras;

namespace Client.Configuration.Rules
{
    public static class CameraRecordModelExtensions
    {
        /// <summary>
        /// Each camera's id (as the server knows it) with its name, in the order given.
        /// </summary>
        public static IEnumerable<(CameraIdDto cameraIdDto, string cameraName)> ToCameraIdDtosWithName(this IEnumerable<CameraRecordModel> cameras)
        {
            return cameras.Select(camera => (camera.Camera.ToCameraIdDto(), camera.Camera.Name));
        }
    }
}
