/*
 * Immutable wrapper for a camera's string id, used by the camera, PTZ, recording and snapshot
 * types.
 */
namespace ExternalApi.PrirorioApi.Video.CameraCore.Dtos
{
    public class CameraIdDto
    {
        public CameraIdDto(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }
}
