/*
 * Pairs a device with the network settings to be applied to it. Clone copies each part through
 * that part's own Clone method.
 */
using System;
using Telvonex.UI.Mvvm;
using Client.Management.Common.Devices;

namespace Client.Management.AssignIP.Data
{
	public class ChangeNetworkSettings : Notifier, ICloneable
	{
		public DeviceModel Device
		{
			get { return Get<DeviceModel>(); }
			set { Set(value); }
		}

		public NetworkSettings NewNetworkSettings
		{
			get { return Get<NetworkSettings>(); }
			set { Set(value); }
		}

		public object Clone()
		{
			var change = new ChangeNetworkSettings();

			// A null part stays unset in the copy instead of making Clone throw.
			if (Device != null)
			{
				change.Device = (DeviceModel)Device.Clone();
			}

			if (NewNetworkSettings != null)
			{
				change.NewNetworkSettings = (NetworkSettings)NewNetworkSettings.Clone();
			}

			return change;
		}
	}
}
