/*
 * Lists the possible outcomes of a device replacement, with -1 for an unknown result.
 */
namespace Client.Management.DeviceManagement.Replace
{
    public enum ReplaceDeviceResult
    {
        Unknown = -1,

        Successful = 0,
        
        Exception = 1,
        
        ErrorVideoView = 2,
        Success = 3,
    }
}
