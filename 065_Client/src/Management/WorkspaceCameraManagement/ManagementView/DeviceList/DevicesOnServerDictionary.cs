/*
 * Indexes device view models first by server ID and then by numeric device ID, so a device is
 * found, replaced or removed by that pair. Each add, remove and single-device lookup validates its
 * input first, throwing for a null device, ServerId.Empty or a missing device ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Telvonex.ClientCommunication.Servers;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList {
	internal class DevicesOnServerDictionary {
		// The outer dictionary has server ID as key and value is an inner dictionary.
		// The inner dictionary has device ID as key to device view model object.
		private Dictionary<ServerId, Dictionary<int, DeviceViewModel>> devicesOnServer;

		internal DevicesOnServerDictionary() {
			this.devicesOnServer = new Dictionary<ServerId, Dictionary<int, DeviceViewModel>>();
		}

		internal int Count
			{
			get {
				// Recomputed on each read by summing the inner sizes; servers holding 3 and 2
				// devices give 5.
				return this.devicesOnServer.Values.Aggregate(0, (totalCount, serverWithDevices) => totalCount += serverWithDevices.Count);
				}
			}

		internal void Add(DeviceViewModel device) {
			Validate(device);

			if (!this.devicesOnServer.ContainsKey(device.ServerId)) {
				this.devicesOnServer[device.ServerId] = new Dictionary<int, DeviceViewModel>();
				}

			// The cast is safe because Validate confirmed the ID has a value; a second device with
			// the same pair replaces the first.
			this.devicesOnServer[device.ServerId][(int)device.DeviceId.Id] = device;
			}

		internal void Remove(DeviceViewModel device) {
			Validate(device);

			if (this.devicesOnServer.ContainsKey(device.ServerId)) {
				this.devicesOnServer[device.ServerId].Remove((int)device.DeviceId.Id);

				// An emptied server entry is dropped, so ContainsKey in the lookups means the
				// server still holds devices.
				if (!this.devicesOnServer[device.ServerId].Any()) {
					this.devicesOnServer.Remove(device.ServerId);
					}
				}
			}

		internal DeviceViewModel Get(ServerId serverId, int deviceId) {
			Validate(serverId, deviceId);

			if (this.devicesOnServer.ContainsKey(serverId) && this.devicesOnServer[serverId].ContainsKey(deviceId)) {
				return this.devicesOnServer[serverId][deviceId];
				}

			return null;
			}

		internal IEnumerable<DeviceViewModel> Get(ServerId serverId) {
			if (this.devicesOnServer.ContainsKey(serverId)) {
				// Returns the live Values view, so later Add or Remove calls show up in it, and
				// changing the dictionary while enumerating it throws.
				return this.devicesOnServer[serverId].Values;
				}

			// An unknown server yields an empty list rather than null.
			return new List<DeviceViewModel>();
			}

		#region Validation methods
		private static void Validate(DeviceViewModel device) {
			if (device == null) {
				throw new ArgumentNullException(nameof(device));
				}

			Validate(device.ServerId, device.DeviceId.Id);
			}

		private static void Validate(ServerId serverId, int? deviceId) {
			if (serverId == ServerId.Empty) {
				throw new ArgumentException("Device must have a server ID", nameof(serverId));
				}

			if (!deviceId.HasValue) {
				throw new ArgumentNullException(nameof(deviceId));
				}
			}
		#endregion
	}
}
