/*
 * One page of cameras plus a flag telling whether that page ends with the last camera available.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Video.CameraList.Dtos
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
