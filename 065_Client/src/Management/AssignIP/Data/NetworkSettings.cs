/*
 * Combines a DHCP flag with static and Ethernet address sets and keeps a derived display value,
 * IPAddressDhcpText. That value is the DHCP label when DHCP is on, otherwise the static address,
 * or null if that is blank. It is recomputed when UseDhcp or StaticIPSettings is assigned. Through
 * a forwarding event, it is also recomputed whenever the current static set's IPAddress changes.
 */
using System.Windows;
using Telvonex.UI.Mvvm;
using Client.Common.Network;
using Client.Properties;

namespace Client.Management.AssignIP.Data
{
	public class NetworkSettings : Notifier
	{
		public NetworkSettings()
		{
			// This must run before StaticIPSettings is first assigned. Adding the event to the
			// static set copies the delegate as it is at that moment, so it would attach nothing
			// if the event were still empty.
			IPAddressChanged += OnIPAddressChanged;
		}

		private event RoutedPropertyChangedEventHandler<string> IPAddressChanged;

		public bool UseDhcp
		{
			get { return Get<bool>(); }
			set
			{
				Set(value);
				IPAddressDhcpText = GetDhcpOrStaticIPAddress(StaticIPSettings?.IPAddress);
			}
		}

		public IPProperties StaticIPSettings
		{
			get { return Get<IPProperties>(); }
			set
			{
				// Detaching from the old set stops a replaced set from still changing this
				// object's display text.
				if (StaticIPSettings != null)
					StaticIPSettings.OnIPAddressChanged -= IPAddressChanged;

				Set(value);
				if (value != null)
					value.OnIPAddressChanged += IPAddressChanged;

				IPAddressDhcpText = GetDhcpOrStaticIPAddress(StaticIPSettings?.IPAddress);
			}
		}

		public IPProperties EthernetIPSettings
		{
			get { return Get<IPProperties>(); }
			set { Set(value); }
		}

		public Address IPAddressDhcpText
		{
			get { return Get<Address>(); }
			private set { Set(value); }
		}

		public object Clone()
		{
			NetworkSettings newSettings = new NetworkSettings();
			// UseDhcp is copied first, so the later StaticIPSettings assignment recomputes the
			// display text using the copied flag.
			newSettings.UseDhcp = UseDhcp;
			if (StaticIPSettings != null)
			{
				newSettings.StaticIPSettings = (IPProperties)StaticIPSettings.Clone();
			}
			if (EthernetIPSettings != null)
			{
				newSettings.EthernetIPSettings = (IPProperties)EthernetIPSettings.Clone();
			}
			return newSettings;
		}

		private void UpdateIPAddressDhcpText(string newValue)
		{
			// A blank new address falls back to the general rule, which gives null when DHCP is
			// off.
			if (UseDhcp || string.IsNullOrWhiteSpace(newValue))
				IPAddressDhcpText = GetDhcpOrStaticIPAddress(StaticIPSettings?.IPAddress);
			else
				IPAddressDhcpText = new Address(newValue);
		}

		private Address GetDhcpOrStaticIPAddress(string staticIPAddress)
		{
			Address staticOrDhcpText = null;
			if (UseDhcp)
			{
				staticOrDhcpText = new Address(Resources.AssignIP_DHCP);
			}
			else if (!string.IsNullOrWhiteSpace(staticIPAddress))
			{
				staticOrDhcpText = new Address(staticIPAddress);
			}
			return staticOrDhcpText;
		}

		private void OnIPAddressChanged(object sender, RoutedPropertyChangedEventArgs<string> e)
		{
			UpdateIPAddressDhcpText(e.NewValue);
		}
	}
}
