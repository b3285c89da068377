/*
 * A bindable model that holds only a display name; Clone returns a new instance carrying the same
 * name.
 */
using Telvonex.UI.Mvvm;

namespace Client.Configuration.IO.Data;

public class IOAuxDeviceModel : Notifier
{
    public string Name
    {
        get
        {
            return Get<string>();
        }
        set
        {
            Set(value);
        }
    }

    public IOAuxDeviceModel Clone()
    {
        return new IOAuxDeviceModel
        {
            Name = Name
        };
    }
}
