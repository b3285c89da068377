/*
 * Decides whether a discovered device needs a new password: only an explicitly unprotected device
 * that is not an audio device does.
 */
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Configuration.Discovery.Private
{
	internal static class SetPasswordStatusHelper
	{
		public static bool RequiresNewPassword(DiscoveredDevice device)
		{
			// Only an explicit false passes on; any other value returns false.
			if (device.IsPasswordProtected != false)
			{
				return false;
			}

			if (device.ProductType == ProductType.AudioDevice)
			{
				return false;
			}

			return true;
		}
	}
}
