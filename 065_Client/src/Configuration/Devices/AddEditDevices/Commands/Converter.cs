using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Net;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Configuration.Devices.AddEditDevices.Commands
{
	internal static class Converter
	{
		/// <summary>
		/// Every device must have Id, both versions and Name set. Otherwise
		/// ToEditAuxDeviceRequestDto rejects it.
		/// </summary>
		public static IList<EditAuxDeviceRequestDto> ToEditAuxDeviceRequestDtos(IEnumerable<AuxDevice> devices)
		{
			return devices.Convert(ToEditAuxDeviceRequestDto).ToList();
		}

		public static IList<AuxDeviceOperationResult> ToAuxDeviceOperationResults(
			IEnumerable<EditAuxDeviceResultDto> addAuxDeviceResultDtos)
		{
			return addAuxDeviceResultDtos.Select(CreateAuxDeviceOperationResult).ToList();
		}

		private static AuxDeviceOperationResult CreateAuxDeviceOperationResult(EditAuxDeviceResultDto result)
		{
			// The result carries no network or maintenance status, so both start as Unknown. The
			// Guid and product type are left at their defaults.
			AuxDevice device = new AuxDevice(
				result.ServerId,
				result.DeviceConnection,
				result.Model,
				result.Manufacturer,
				ToApiMode(result.ApiMode),
				result.MacAddress,
				result.Name,
				NetworkStatus.Unknown,
				MaintenanceStatus.Unknown,
				result.DeviceEntity.Id,
				result.DeviceEntity.Version,
				result.AuxDeviceEntity.Version,
				default(Guid),
				default(ProductType));

			// Only DeviceOperationResult.Success counts as successful. The raw result is kept so
			// failures can be listed.
			return new AuxDeviceOperationResult(result.ServerId, device, result.Result == DeviceOperationResult.Success, result.Result);
		}

		private static EditAuxDeviceRequestDto ToEditAuxDeviceRequestDto(AuxDevice device)
		{
			Parameter.Requires(device.Id.HasValue);
			Parameter.Requires(device.DeviceVersion.HasValue);
			Parameter.Requires(device.AuxDeviceVersion.HasValue);
			Parameter.RequiresNotNull(device.Name);
			// Both entities use the same device Id but carry separate versions, one for the device
			// and one for the aux device.
			return new EditAuxDeviceRequestDto(
				device.ServerId,
				new EntityDto(device.Id.Value, device.DeviceVersion.Value),
				new EntityDto(device.Id.Value, device.AuxDeviceVersion.Value),
				device.DeviceConnection,
				new DeviceCredentialsDto(string.Empty, string.Empty),
				false,
				device.Name,
				ToApiModeDto(device.ApiMode));
		}

		private static ApiMode ToApiMode(ApiModeDto apiMode)
		{
			// Enum.ToObject maps by underlying number, not by name, so ApiMode and ApiModeDto must
			// keep matching values. An undefined value passes through without error.
			return (ApiMode)System.Enum.ToObject(typeof(ApiMode), apiMode);
		}

		private static ApiModeDto ToApiModeDto(ApiMode apiMode)
		{
			return (ApiModeDto)System.Enum.ToObject(typeof(ApiModeDto), apiMode);
		}
	}
}
