/*
 * Holds a requested network configuration, DHCP or static, and keeps IPAddressDhcpText, a display
 * value, in step with it. Three paths feed UpdateIPAddressDhcpText: changing UseDhcp, replacing
 * StaticIPSettings, and editing the IP address inside the current static settings object, which
 * reaches this object through its private IPAddressChanged event. StaticChanged moves that event
 * subscription from the old static settings object to the new one, so only the current one can
 * update the text.
 */
using System.Windows;
using CA.Core.OS;
using Client.Common.Network;

namespace Client.Management.AssignIP.Data
{
    /// <summary>
    /// Used when requesting a new set of network settings.
    /// </summary>
    public class NetworkSettingsDO : DependencyObject
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public NetworkSettingsDO()
        {
            // The event must hold this handler before StaticIPSettings is first set, because
            // StaticChanged attaches the event's delegate as it stands at that moment.
            IPAddressChanged += StaticIPAddressChanged;
        }

        public static readonly DependencyProperty UseDhcpProperty =
            DependencyProperty.Register("UseDhcp", typeof(bool),
            typeof(NetworkSettingsDO), new PropertyMetadata(ChangeIPAddressDhcpText));

        public static readonly DependencyProperty StaticIPSettingsProperty =
            DependencyProperty.Register("StaticIPSettings", typeof(IPPropertiesDO),
            typeof(NetworkSettingsDO), new PropertyMetadata(StaticChanged));

        /// <summary>
        /// No change callback, so Ethernet settings never affect the display text.
        /// </summary>
        public static readonly DependencyProperty EthernetIPSettingsProperty =
            DependencyProperty.Register("EthernetIPSettings", typeof(IPPropertiesDO),
            typeof(NetworkSettingsDO));

        public static readonly DependencyProperty IPAddressDhcpTextProperty =
            DependencyProperty.Register("IPAddressDhcpText", typeof(Address),
            typeof(NetworkSettingsDO));

        private event RoutedPropertyChangedEventHandler<string> IPAddressChanged;

        /// <summary>
        /// True if automatic settings are used.
        /// </summary>
        public bool UseDhcp
        {
            get { return (bool)GetValue(UseDhcpProperty); }
            set { SetValue(UseDhcpProperty, value); }
        }

        /// <summary>
        /// Static IP Settings.
        /// </summary>
        public IPPropertiesDO StaticIPSettings
        {
            get { return (IPPropertiesDO)GetValue(StaticIPSettingsProperty); }
            set { SetValue(StaticIPSettingsProperty, value); }
        }

        /// <summary>
        /// Automatic IP Settings.
        /// </summary>
        public IPPropertiesDO EthernetIPSettings
        {
            get { return (IPPropertiesDO)GetValue(EthernetIPSettingsProperty); }
            set { SetValue(EthernetIPSettingsProperty, value); }
        }

        /// <summary>
        /// Used for display in UI.
        /// </summary>
        public Address IPAddressDhcpText
        {
            get { return (Address)GetValue(IPAddressDhcpTextProperty); }
            private set { SetValue(IPAddressDhcpTextProperty, value); }
        }

        /// <summary>
        /// Clone the object to be able to compare the object after user changes
        /// the information object.
        /// </summary>
        /// <returns>A deep copy of the object.</returns>
        public object Clone()
        {
            NetworkSettingsDO clone = new NetworkSettingsDO();
            // Assigning properties on the clone fires the same callbacks, so its display text is
            // recomputed and its handler is hooked to the cloned static settings rather than
            // copied.
            clone.UseDhcp = UseDhcp;

            if (StaticIPSettings != null)
            {
                clone.StaticIPSettings = (IPPropertiesDO)StaticIPSettings.Clone();
            }

            if (EthernetIPSettings != null)
            {
                clone.EthernetIPSettings = (IPPropertiesDO)EthernetIPSettings.Clone();
            }

            return clone;
        }

        private static void ChangeIPAddressDhcpText(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            NetworkSettingsDO settings = (NetworkSettingsDO)sender;

            UpdateIPAddressDhcpText(settings, null);
        }

        private static void UpdateIPAddressDhcpText(NetworkSettingsDO settings, string newValue)
        {
            if (settings.UseDhcp)
            {
                settings.IPAddressDhcpText = new Address(Properties.Resources.AssignIP_DHCP);
            }
            else if (newValue != null)
            {
                settings.IPAddressDhcpText = new Address(newValue);
            }
            else if (settings.StaticIPSettings == null || settings.StaticIPSettings.IPAddress == null)
            {
                settings.IPAddressDhcpText = null;
            }
            else
            {
                settings.IPAddressDhcpText = new Address(settings.StaticIPSettings.IPAddress);
            }
        }

        private static void StaticChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
            {
                IPPropertiesDO oldIp = (IPPropertiesDO)e.OldValue;
                // Detaching from the replaced settings stops later edits to it from changing this
                // object's text.
                oldIp.OnIPAddressChanged -= (sender as NetworkSettingsDO).IPAddressChanged;
            }

            if (e.NewValue != null)
            {
                IPPropertiesDO newIp = (IPPropertiesDO)e.NewValue;
                newIp.OnIPAddressChanged += (sender as NetworkSettingsDO).IPAddressChanged;
            }

            // Recomputes for the new settings object, whose address may differ from the old one.
            ChangeIPAddressDhcpText(sender, e);
        }

        private void StaticIPAddressChanged(object sender, RoutedPropertyChangedEventArgs<string> e)
        {
            // Passes the new address directly, since it is the value that just changed.
            UpdateIPAddressDhcpText(this, e.NewValue);
        }
    }
}
