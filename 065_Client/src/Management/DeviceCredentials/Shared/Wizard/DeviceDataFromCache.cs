/*
 * Mutable snapshot of one device: user, server name and id, MAC, endpoint, numeric and interface
 * ids, access status, and an IsSelected flag read by DeviceActionDataBase.DeviceIsSelected.
 */
using System;
using Client.Management.DeviceManagement.List.DeviceList;

namespace Client.Management.DeviceCredentials.Shared.Wizard
{
	class DeviceDataFromCache
	{
		public string UserName { get; set; }
		public string ServerName { get; set; }
		public Guid ServerId { get; set; }

		public string MacAddress { get; set; }
		public string Address { get; set; }
		public int Port { get; set; }
        public int Id { get; set; }
		public string InterfaceId { get; set; }
        public DeviceAccessStatus AccessStatus { get; set; }

		public bool IsSelected { get; set; }
	}
}
