/*
 * Status shown by a device icon. Ok is value zero and is therefore the default.
 */
namespace Client.Common.UI.UIHelpers.Private
{
    public enum DeviceIconStatus
    {
        Ok,
        Disconnected,
        WrongTime
    }
}
