/*
 * Maps the client's network settings models to and from the assign-IP transport DTOs, in both
 * directions. The static and Ethernet address sets go through the IP-properties helpers.
 */
using WindowsClientApi.DeviceHandling.AssignIp;

namespace Client.Management.AssignIP.Data
{
	public static class DtoDOConverter
	{
		public static NetworkSettingsDto ConvertToNetworkSettingsDto(NetworkSettings settings)
		{
			// A null settings object maps to null in both directions.
			if (settings == null)
				return null;

			return new NetworkSettingsDto(ConvertToIPPropertiesDto(settings.StaticIPSettings), settings.UseDhcp, ConvertToIPPropertiesDto(settings.EthernetIPSettings));
		}

		/// <summary>
		/// The IP helpers read their argument without a null check, so a null address set makes
		/// them throw. This also happens when a settings converter passes on a null
		/// StaticIPSettings or EthernetIPSettings.
		/// </summary>
		public static IPPropertiesDto ConvertToIPPropertiesDto(IPProperties ip)
		{
			return new IPPropertiesDto(ip.IPAddress, ip.SubnetMask, ip.DefaultRouter);
		}

		public static IPProperties ConvertToIPProperties(IPPropertiesDto dto)
		{
			return new IPProperties { IPAddress = dto.IPAddress, SubnetMask = dto.SubnetMask, DefaultRouter = dto.DefaultRouter };
		}

		public static NetworkSettings ConvertToNetworkSettings(NetworkSettingsDto dto)
		{
			if (dto == null)
				return null;

			return new NetworkSettings { UseDhcp = dto.UseDhcp, StaticIPSettings = ConvertToIPProperties(dto.StaticIPSettings), EthernetIPSettings = ConvertToIPProperties(dto.EthernetIPSettings) };
		}
	}
}
