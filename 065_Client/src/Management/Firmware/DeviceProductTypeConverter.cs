/*
 * Maps the device API's product type enum onto the firmware library's product type enum one case
 * at a time, each listed value going to the target member with the same name.
 */
using Telvonex.Core.Contracts;
using WindowsClientApi.DeviceHandling.Devices;
using CA.Core.Firmware;

namespace Client.Management.Firmware
{
	internal static class DeviceProductTypeConverter
	{
		/// <summary>
		/// Converts from <see cref="WindowsClientApi.DeviceHandling.Devices.ProductType"/> to <see cref="CA.Core.Firmware.DeviceProductType"/>
		/// </summary>
		/// <param name="productType"></param>
		/// <returns></returns>
		public static DeviceProductType ToDeviceProductType(ProductType productType)
		{
			// The switch matches members by name, not by numeric value, so the two enums do not
			// need to share numbering or order.
			switch (productType)
			{
				case ProductType.Ptz: return DeviceProductType.Ptz;
				case ProductType.PanoramicNetworkCamera: return DeviceProductType.PanoramicNetworkCamera;
				case ProductType.ThermalCamera: return DeviceProductType.ThermalCamera;
				case ProductType.NetworkCamera: return DeviceProductType.NetworkCamera;
				case ProductType.VideoEncoder: return DeviceProductType.VideoEncoder;
				case ProductType.PeopleCounter: return DeviceProductType.PeopleCounter;
				case ProductType.IntercomNetworkDevice: return DeviceProductType.IntercomNetworkDevice;
				case ProductType.Radar: return DeviceProductType.Radar;
				case ProductType.IoDevice: return DeviceProductType.IoDevice;
				case ProductType.Lidar: return DeviceProductType.Lidar;
				case ProductType.AccessControlReader: return DeviceProductType.AccessControlReader;
				case ProductType.AccessControlBox: return DeviceProductType.AccessControlBox;
				case ProductType.AccessControlDoor: return DeviceProductType.AccessControlDoor;
				case ProductType.Speaker: return DeviceProductType.Speaker;
				case ProductType.ThermometryDevice: return DeviceProductType.ThermometryDevice;
				// Unknown has its own case and maps to the target's Unknown, so it never reaches
				// the default branch.
				case ProductType.Unknown: return DeviceProductType.Unknown;
				case ProductType.NetworkLoudspeakerDevice: return DeviceProductType.NetworkLoudspeakerDevice;
				case ProductType.MissionControl: return DeviceProductType.MissionControl;
				case ProductType.AudioAnalytics: return DeviceProductType.AudioAnalytics;
				case ProductType.Recorder: return DeviceProductType.Recorder;
				case ProductType.BodyWornCamera: return DeviceProductType.BodyWornCamera;
				case ProductType.Decoder: return DeviceProductType.Decoder;

				// Any value without a case, such as a new device product type or an integer cast
				// to the enum, throws through the asserter; supporting a new type needs both a
				// case here and a matching DeviceProductType member.
				default: throw Asserter.FailException("Unknown product type: {0}", productType);
			}
		}
	}
}
