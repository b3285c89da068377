/*
 * Immutable wrapper that gives camera id strings their own type across the video contracts.
 */
namespace Telvonex.PrirorioApi.Video.CameraCore.Dtos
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
