/*
 * Pairs an I/O state with a port so that a binding can show that port's text for the state.
 * Setting either State or Port also raises a change for StateAsPlainText. StateAsPlainText is
 * empty while Port is null.
 */
using Telvonex.UI.Mvvm;
using Client.Configuration.IO.Data;
using WindowsClientApi.DeviceHandling.IO;

namespace Client.Configuration.IO.UI;

public class IOStateRepresentation : Notifier
{
    public IOState State
    {
        get
        {
            return Get<IOState>();
        }
        set
        {
            Set(value);
            OnPropertyChanged("StateAsPlainText");
        }
    }

    public IOPortModel Port
    {
        get
        {
            return Get<IOPortModel>();
        }
        set
        {
            Set(value);
            OnPropertyChanged("StateAsPlainText");
        }
    }

    public string StateAsPlainText => Port?.GetStateAsPlainString(State) ?? string.Empty;

    public IOStateRepresentation(IOState state, IOPortModel port)
    {
        // State is set before Port, so during construction the text stays empty until the port is
        // assigned.
        State = state;
        Port = port;
    }
}
