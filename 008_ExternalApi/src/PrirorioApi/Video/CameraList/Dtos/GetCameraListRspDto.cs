/*
 * Pairs the cameras returned by GetCameraListAsync with the ContainsLastCamera flag. The list is
 * stored as passed.
 */
using System.Collections.Generic;

namespace ExternalApi.PrirorioApi.Video.CameraList.Dtos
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
