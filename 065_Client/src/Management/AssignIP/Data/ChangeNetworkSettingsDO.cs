using System;
using System.Windows;
using Client.Management.Common.Devices;

namespace Client.Management.AssignIP.Data
{
    /// <summary>
    /// Used for configuring device network settings.
    /// </summary>
    public class ChangeNetworkSettingsDO : DependencyObject, ICloneable
    {
        /// <summary>
        /// The device to change network settings on.
        /// </summary>
        public DeviceDO Device
        {
            get { return (DeviceDO)GetValue(DeviceProperty); }
            set { SetValue(DeviceProperty, value); }
        }

        /// <summary>
        /// The requested device network settings.
        /// </summary>
        public NetworkSettingsDO NewNetworkSettings
        {
            get { return (NetworkSettingsDO)GetValue(NewNetworkSettingsProperty); }
            set { SetValue(NewNetworkSettingsProperty, value); }
        }

        public static readonly DependencyProperty DeviceProperty =
            DependencyProperty.Register("Device", typeof(DeviceDO),
            typeof(ChangeNetworkSettingsDO));

        public static readonly DependencyProperty NewNetworkSettingsProperty =
            DependencyProperty.Register("NewNetworkSettings", typeof(NetworkSettingsDO),
            typeof(ChangeNetworkSettingsDO));

        /// <summary>
        /// Clone the object to be able to compare the object after user changes
        /// the information object.
        /// </summary>
        /// <returns>A deep copy of the object.</returns>
        public object Clone()
        {
            // Null members stay null in the clone. Non-null members are copied through their own
            // Clone, so later edits to the original do not reach the copy.
            ChangeNetworkSettingsDO clone = new ChangeNetworkSettingsDO();

            if (Device != null)
            {
                clone.Device = (DeviceDO)Device.Clone();
            }

            if (NewNetworkSettings != null)
            {
                clone.NewNetworkSettings = (NetworkSettingsDO)NewNetworkSettings.Clone();
            }

            return clone;
        }
    }
}
