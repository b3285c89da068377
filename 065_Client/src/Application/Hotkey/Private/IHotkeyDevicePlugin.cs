/*
 * Reports, for a given HotkeyModel from settings, whether it is pressed.
 */
namespace Client.Application.Hotkey.Private
{
    internal interface IHotkeyDevicePlugin
    {
        bool IsPressed(Settings.HotkeyModel hotkey);
    }
}
