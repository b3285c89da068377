// Stand-in for the TelvonexJogDial COM interface and its handler coclass (TelvonexJoystickModuleLib): one attached
// jog/shuttle device, and the handler that lists the attached ones. No device is attached here, so it lists none.
namespace TelvonexJoystickModuleLib
{
    public interface TelvonexJogDial
    {
        int Id { get; }
    }

    public interface TelvonexJogDialHandler
    {
        int Count { get; }
    }

    public class TelvonexJogDialHandlerClass : TelvonexJogDialHandler
    {
        public int Count => 0;
    }
}
