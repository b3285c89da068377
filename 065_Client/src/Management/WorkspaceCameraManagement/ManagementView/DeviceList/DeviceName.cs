/*
 * Chooses a display name for a device: its only camera name, else its host name, else its address;
 * otherwise it logs an error and returns null.
 */
using System;
using System.Linq;

using WindowsClientApi.DeviceHandling.Devices;

using Telvonex.Core.Logging;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList {
	internal static class DeviceName {
		internal static string Get(ManageableDeviceDto device) {
			// Zero or several camera names fall through to the host name.
			if (device.CameraNames.Count == 1) {
				return device.CameraNames.First();
				}

			if (!String.IsNullOrEmpty(device.HostName)) {
				return device.HostName;
				}

			if (!String.IsNullOrEmpty(device.Address)) {
				return device.Address;
				}

			const string message = "Device has no property that can be used as name!";
			Log.Error(message);
			return null;
			}
		}
	}
