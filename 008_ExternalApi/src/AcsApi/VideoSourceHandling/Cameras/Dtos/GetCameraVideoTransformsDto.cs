/*
 * Pairs a camera identifier with a read-only list of its video transforms; both are fixed at
 * construction.
 */
using ExternalApi.AcsApi.VideoSourceHandling.CameraCore.Dtos;
using System.Collections.Generic;

namespace ExternalApi.AcsApi.VideoSourceHandling.Cameras.Dtos
{
    public class GetCameraVideoTransformsDto
    {
        public GetCameraVideoTransformsDto(CameraIdDto cameraId, IReadOnlyList<VideoTransformDto> videoTransforms)
        {
            CameraId = cameraId;
            VideoTransforms = videoTransforms;
        }

        public CameraIdDto CameraId { get; }
        public IReadOnlyList<VideoTransformDto> VideoTransforms { get; }
    }
}
