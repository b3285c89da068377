/*
 * Camera access status numbered from 1; a zero value matches no member.
 */
namespace ExternalApi.AcsApi.Video.CameraList.Dtos
{
    public enum StatusDto
    {
        Ok = 1,
        Unauthenticated,
        NotAccessible
    }
}
