using System;
using System.Globalization;
using System.Windows;
using Client.Common.UI.Controls.NaturalSorting;
using Client.Configuration.Devices.IO.UI;
using Client.Properties;

namespace Client.Configuration.Devices.IO.Data
{
    /// <summary>
    /// Device that owns I/O ports; dependency properties allow direct WPF binding.
    /// </summary>
    public class IOPortDeviceDO : DependencyObject, ICloneable
    {
        public static readonly DependencyProperty IdProperty = DependencyProperty.Register("Id", typeof(Int32), typeof(IOPortDeviceDO));

        /// <summary>
        /// Address, HostName and HttpPort are registered with IOPortDeviceDO as owner type, so their
        /// names must not collide with other properties registered on IOPortDeviceDO.
        /// </summary>
        public static readonly DependencyProperty AddressProperty = DependencyProperty.Register("Address", typeof(string), typeof(IOPortDeviceDO));

        public static readonly DependencyProperty HostNameProperty = DependencyProperty.Register("HostName", typeof(string), typeof(IOPortDeviceDO));

        public static readonly DependencyProperty HttpPortProperty = DependencyProperty.Register("HttpPort", typeof(int), typeof(IOPortDeviceDO));

        public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(IOPortDeviceDO));

        /// <summary>Gets or sets the value associated with the P:Id property.</summary>
        /// <returns>Returns the value stored in the P:Id property.</returns>
        public Int32 Id
        {
            get { return (Int32)GetValue(IdProperty); }
            set { SetValue(IdProperty, value); }
        }

        /// <summary>Gets or sets the value associated with the P:Address property.</summary>
        /// <returns>Returns the value stored in the P:Address property.</returns>
        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        /// <summary>Gets or sets the value associated with the P:HostName property.</summary>
        /// <returns>Returns the value stored in the P:HostName property.</returns>
        public string HostName
        {
            get { return (string)GetValue(HostNameProperty); }
            set { SetValue(HostNameProperty, value); }
        }

        /// <summary>Gets or sets the value associated with the P:HttpPort property.</summary>
        /// <returns>Returns the value stored in the P:HttpPort property.</returns>
        public int HttpPort
        {
            get { return (int)GetValue(HttpPortProperty); }
            set { SetValue(HttpPortProperty, value); }
        }

        /// <summary>Gets or sets the value associated with the P:Name property.</summary>
        /// <returns>Returns the value stored in the P:Name property.</returns>
        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        /// <summary>Gets or sets the value associated with the P:DisplayAddress property.</summary>
        /// <returns>Returns the value stored in the P:DisplayAddress property.</returns>
        public string DisplayAddress
        {
            get
            {
                // Host name wins over address when set; an empty host name falls back to Address.
                if (!String.IsNullOrEmpty(HostName))
                {
                    return HostName;
                }

                return Address;
            }
        }

        public ComparableName SortableName
        {
            get
            {
                return new ComparableName(Name);
            }
        }

        /// <summary>Gets or sets the value associated with the P:DisplayAddressPort property.</summary>
        /// <returns>Returns the value stored in the P:DisplayAddressPort property.</returns>
        public string DisplayAddressPort
        {
            get
            {
                if (HttpPort == 80)
                {
                    return Address;
                }

                // Formatted with the current culture via a resource string that receives address
                // and port.
                return String.Format(CultureInfo.CurrentCulture, Resources.IOPorts_Device_AddressPort, Address, HttpPort);
            }
        }
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Returns a separate object with all five values, so edits to the copy do not reach the
        /// original.
        /// </summary>
        public object Clone()
        {
            var device = new IOPortDeviceDO
            {
                Id = Id,
                Address = Address,
                HostName = HostName,
                HttpPort = HttpPort,
                Name = Name
            };
            return device;
        }
    }
}
