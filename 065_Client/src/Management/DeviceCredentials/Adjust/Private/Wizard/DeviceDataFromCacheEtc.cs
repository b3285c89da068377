/*
 * Extends cached device data with the device's user list and password length limit, which the
 * action rules check against.
 */
using System.Collections.Generic;
using Client.Management.DeviceCredentials.Shared.Wizard;

namespace Client.Management.DeviceCredentials.Adjust.Private.Wizard
{
	internal class DeviceDataFromCacheEtc : DeviceDataFromCache
	{
		public List<string> AllUsers { get; set; }

		public int MaxPasswordLength { get; set; }
	}
}
