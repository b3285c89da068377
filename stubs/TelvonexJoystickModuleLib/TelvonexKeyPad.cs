// Stand-in for the TelvonexKeyPad COM interface and its handler coclass (TelvonexJoystickModuleLib): one attached
// keypad, and the handler that lists the attached keypads. No device is attached here, so the handler lists none.
namespace TelvonexJoystickModuleLib
{
    public interface TelvonexKeyPad
    {
        int Id { get; }

        int NbrDisplayChars { get; }

        void SetDisplayTextRow(int row, string text, int alignment);

        void SetDisplayText(string text);

        void ClearDisplay();

        void SetBackLight(int buttonIndex, bool on);
    }

    public interface TelvonexKeyPadHandler
    {
        int Count { get; }
    }

    public class TelvonexKeyPadHandlerClass : TelvonexKeyPadHandler
    {
        public int Count => 0;
    }
}
