/*
 * A bindable description of an I/O port device. It holds id, address, host name, HTTP port and
 * name, and derives display strings from them. Clone copies those five stored values into a new
 * instance and returns it as object, as ICloneable requires.
 */
using System;
using System.Globalization;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls.NaturalSorting;
using Client.Properties;

namespace Client.Configuration.IO.Data;

public class IOPortDeviceModel : Notifier, ICloneable
{
    public int Id
    {
        get
        {
            return Get<int>();
        }
        set
        {
            Set(value);
        }
    }

    public string Address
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

    public string HostName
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

    public int HttpPort
    {
        get
        {
            return Get<int>();
        }
        set
        {
            Set(value);
        }
    }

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

    /// <summary>
    /// Uses the host name when one is set, and otherwise the address. An empty HostName counts as
    /// unset.
    /// </summary>
    public string DisplayAddress
    {
        get
        {
            if (string.IsNullOrEmpty(HostName))
            {
                return Address;
            }
            return HostName;
        }
    }

    /// <summary>
    /// A new ComparableName is built from Name on every read.
    /// </summary>
    public ComparableName SortableName => new ComparableName(Name);

    public string DisplayAddressPort
    {
        get
        {
            // Port 80 shows the address alone. Any other port, such as 8080, is formatted with the
            // address through a localized resource pattern. This uses Address even when HostName
            // is set, unlike DisplayAddress.
            if (HttpPort == 80)
            {
                return Address;
            }
            return string.Format(CultureInfo.CurrentCulture, Resources.IOPorts_Device_AddressPort, Address, HttpPort);
        }
    }

    public override string ToString()
    {
        return Name;
    }

    /// <summary>
    /// Callers must cast the returned object back to IOPortDeviceModel.
    /// </summary>
    public object Clone()
    {
        return new IOPortDeviceModel
        {
            Id = Id,
            Address = Address,
            HostName = HostName,
            HttpPort = HttpPort,
            Name = Name
        };
    }
}
