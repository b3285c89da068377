// Stand-in for the TelvonexJogDial COM interface and its handler coclass (TelvonexJoystickModuleLib): one attached
// jog/shuttle device, and the handler that lists the attached ones and raises their button and wheel events. No
// device is attached here, so it lists none and raises nothing.
namespace TelvonexJoystickModuleLib
{
    /// <summary>A device event: the device's id on the bus and the button index or wheel value.</summary>
    public delegate void DeviceValueEventHandler(int deviceId, int value);

    public interface TelvonexJogDial
    {
        int Id { get; }
    }

    public interface TelvonexJogDialHandler
    {
        int Count { get; }

        TelvonexJogDial Item(int index);

        event DeviceValueEventHandler ButtonDown;

        event DeviceValueEventHandler ButtonUp;

        event DeviceValueEventHandler JogMove;

        event DeviceValueEventHandler ShuttleMove;
    }

    public class TelvonexJogDialHandlerClass : TelvonexJogDialHandler
    {
        public int Count => 0;

        public TelvonexJogDial Item(int index)
        {
            throw new System.ArgumentOutOfRangeException(nameof(index), "No jog/shuttle device is attached.");
        }

#pragma warning disable CS0067 // no device, so no event is ever raised
        public event DeviceValueEventHandler ButtonDown;

        public event DeviceValueEventHandler ButtonUp;

        public event DeviceValueEventHandler JogMove;

        public event DeviceValueEventHandler ShuttleMove;
#pragma warning restore CS0067
    }
}
