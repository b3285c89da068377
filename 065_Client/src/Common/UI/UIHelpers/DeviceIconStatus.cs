/*
 * Lists the device icon states: Ok at zero, then Disconnected and WrongTime.
 */
namespace Client.Common.UI.UIHelpers
{
    public enum DeviceIconStatus
    {
        Ok = 0,
        Disconnected,
        WrongTime,
    }
}
