/*
 * Holds a single bindable Name for an auxiliary I/O device. Clone returns a new, independent
 * instance that carries the same Name.
 */
using System.Windows;

namespace Client.Configuration.Devices.IO.Data
{
    public class IOAuxDeviceDO : DependencyObject
    {
        public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(IOAuxDeviceDO));

        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public IOAuxDeviceDO Clone()
        {
            var device = new IOAuxDeviceDO()
            {
                Name = Name
            };
            return device;
        }
    }
}
