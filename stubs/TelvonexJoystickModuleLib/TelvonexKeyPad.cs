// Stand-in for the TelvonexKeyPad COM interface and its handler coclass (TelvonexJoystickModuleLib): one attached
// keypad, and the handler that lists the attached keypads and raises their button events. No device is attached
// here, so the handler lists none and raises nothing.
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

        TelvonexKeyPad Item(int index);

        event DeviceValueEventHandler ButtonDown;

        event DeviceValueEventHandler ButtonUp;
    }

    public class TelvonexKeyPadHandlerClass : TelvonexKeyPadHandler
    {
        public int Count => 0;

        public TelvonexKeyPad Item(int index)
        {
            throw new System.ArgumentOutOfRangeException(nameof(index), "No keypad is attached.");
        }

#pragma warning disable CS0067 // no device, so no event is ever raised
        public event DeviceValueEventHandler ButtonDown;

        public event DeviceValueEventHandler ButtonUp;
#pragma warning restore CS0067
    }
}
