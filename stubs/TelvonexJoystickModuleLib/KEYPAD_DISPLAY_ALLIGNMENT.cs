// Stand-in for TelvonexJoystickModuleLib.KEYPAD_DISPLAY_ALLIGNMENT (COM type library): text alignment on the
// keypad display.
namespace TelvonexJoystickModuleLib
{
    public enum KEYPAD_DISPLAY_ALLIGNMENT
    {
        KEYPAD_DISPLAY_LEFT,
        KEYPAD_DISPLAY_CENTER,
        KEYPAD_DISPLAY_RIGHT,
    }
}
