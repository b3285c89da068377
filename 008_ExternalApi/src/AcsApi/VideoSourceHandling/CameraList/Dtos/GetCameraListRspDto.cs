/*
 * Returns one batch of cameras and a flag telling whether the batch reaches the last camera.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.VideoSourceHandling.CameraList.Dtos
{
    public class GetCameraListRspDto
    {
        public GetCameraListRspDto(IList<CameraDto> cameras, bool containsLastCamera)
        {
            Cameras = cameras;
            ContainsLastCamera = containsLastCamera;
        }

        public IList<CameraDto> Cameras { get; }
        public bool ContainsLastCamera { get; }
    }
}
