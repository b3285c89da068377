/*
 * Immutable result of GetCameraListAsync holding a camera list and a boolean flag; the list
 * reference is stored exactly as passed.
 */
using System.Collections.Generic;

namespace Telvonex.PrirorioApi.Video.CameraList.Dtos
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
