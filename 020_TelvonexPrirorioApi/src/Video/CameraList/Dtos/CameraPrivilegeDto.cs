/*
 * Camera privilege values numbered from 1, so the default value 0 matches no member.
 */
namespace Telvonex.PrirorioApi.Video.CameraList.Dtos
{
    public enum CameraPrivilegeDto
    {
        LiveViewAccess = 1,
        PlaybackAccess = 2
    }
}
