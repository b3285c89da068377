/*
 * Camera status values numbered 1 to 3, so an unset value of 0 matches no member.
 */
namespace Telvonex.PrirorioApi.Video.CameraList.Dtos
{
    public enum StatusDto
    {
        Ok = 1,
        Unauthenticated = 2,
        NotAccessible = 3
    }
}
