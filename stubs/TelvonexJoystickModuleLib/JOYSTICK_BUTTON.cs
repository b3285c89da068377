// Stand-in for TelvonexJoystickModuleLib.JOYSTICK_BUTTON (COM type library): the joystick buttons the client names
// (their numbers are the button indexes; the library's own order is not at hand, this is the order of the names).
namespace TelvonexJoystickModuleLib
{
    public enum JOYSTICK_BUTTON
    {
        T1,
        T2,
        T3,
        T4,
        JB4,
        JB5,
        JB6,
        JB7,
        JB8,
        B1,
        B2,
        LJB4,
        RJB4,
    }
}
