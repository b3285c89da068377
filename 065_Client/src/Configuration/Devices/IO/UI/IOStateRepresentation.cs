/*
 * Pairs an I/O state with the port it belongs to, both stored as dependency properties.
 */
using System.Windows;
using Client.Configuration.Devices.IO.Data;
using WindowsClientApi.DeviceHandling.IO;

namespace Client.Configuration.Devices.IO.UI
{
    public class IOStateRepresentation : DependencyObject
    {
        public static readonly DependencyProperty StateProperty =
            DependencyProperty.Register("State", typeof(IOStateDto), typeof(IOStateRepresentation));

        public static readonly DependencyProperty PortProperty =
            DependencyProperty.Register("Port", typeof(IOPortDO), typeof(IOStateRepresentation));

        /// <summary>
        /// Sets both properties from the given values. The port is not checked for null.
        /// </summary>
        public IOStateRepresentation(IOStateDto state, IOPortDO port)
        {
            State = state;
            Port = port;
        }

        public IOStateDto State
        {
            get { return (IOStateDto)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }

        public IOPortDO Port
        {
            get { return (IOPortDO)GetValue(PortProperty); }
            set { SetValue(PortProperty, value); }
        }
    }
}
