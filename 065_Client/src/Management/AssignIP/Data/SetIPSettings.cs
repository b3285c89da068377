/*
 * Carries one device's requested address change: the device id, the DHCP flag, and the static
 * address, mask and router as strings. All are set in the constructor and are read-only outside
 * the class.
 */
namespace Client.Management.AssignIP.Data
{
	public class SetIPSettings
	{
		public SetIPSettings(int deviceId, bool useDhcp, string ipAddress, string subnetMask, string defaultRouter)
		{
			DeviceId = deviceId;
			UseDhcp = useDhcp;
			IpAddress = ipAddress;
			SubnetMask = subnetMask;
			DefaultRouter = defaultRouter;
		}

		public int DeviceId { get; private set; }

		public bool UseDhcp { get; private set; }

		public string IpAddress { get; private set; }

		public string SubnetMask { get; private set; }

		public string DefaultRouter { get; private set; }
	}
}
