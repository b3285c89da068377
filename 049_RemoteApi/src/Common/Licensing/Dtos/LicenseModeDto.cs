/*
 * Names three license modes; Unregistered, value 0, is the default.
 */
namespace WindowsClientApi.Common.Licensing.Dtos
{
    public enum LicenseModeDto
    {
        Unregistered,
        Registered,
        Reactivate
    }
}
