/*
 * Camera access rights, numbered from 1, so the default 0 matches no member.
 */
namespace ExternalApi.AcsApi.Video.CameraList.Dtos
{
    public enum CameraPrivilegeDto
    {
        LiveViewAccess = 1,
        PlaybackAccess,
        PtzAccess,
        AudioInAccess,
        AudioOutAccess
    }
}
