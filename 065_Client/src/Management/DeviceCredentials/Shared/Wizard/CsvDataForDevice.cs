/*
 * Plain property bag for one device's server, MAC, address, port and login values; Port is
 * nullable so it can stay unset.
 */
namespace Client.Management.DeviceCredentials.Shared.Wizard
{
	class CsvDataForDevice
	{
		public string ServerName { get; set; }
		public string MacAddress { get; set; }
		public string Address { get; set; }
		public int? Port { get; set; }
		public string User { get; set; }
		public string Password { get; set; }
	}
}
