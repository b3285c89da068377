/*
 * List of virtual cameras plus a ContainsLastCamera flag. Both are stored as passed, and the list
 * remains a mutable IList reference.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.VirtualCamera.Dtos
{
    public class GetVirtualCameraListRspDto
    {
        public GetVirtualCameraListRspDto(System.Collections.Generic.IList<VirtualCameraDto> virtualCameras, bool containsLastCamera)
        {
            VirtualCameras = virtualCameras;
            ContainsLastCamera = containsLastCamera;
        }

        public System.Collections.Generic.IList<VirtualCameraDto> VirtualCameras { get; }
        public bool ContainsLastCamera { get; }
    }
}
