// Stand-in for TelvonexJoystickModuleLib.JOG_BUTTON (COM type library): the jog dial buttons the client names.
namespace TelvonexJoystickModuleLib
{
    public enum JOG_BUTTON
    {
        LEFT,
        RIGHT,
        C,
        V,
        X,
        Z,
    }
}
