/*
 * Maps between the device client API's DTOs and the client's device models for the add, edit and
 * verification flows. Edit requests are built from AuxDevice models, and edit results are turned
 * back into AuxDevice operation results. Add requests and results, connection checks and
 * verification errors go through ConfigurableDeviceDto and DeviceOperationResult. Every method is
 * static and keeps no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Net;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.DeviceCredentials;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.DeviceHandling.Devices.Obsolete;

namespace Client.Configuration.Devices.AddEditDevices.Commands
{
	internal static class Converter
	{
		public static IList<EditAuxDeviceRequestDto> ToEditAuxDeviceRequestDtos(IEnumerable<AuxDevice> devices)
		{
			// ToList builds the list eagerly, so each device's preconditions in
			// ToEditAuxDeviceRequestDto are checked before this method returns.
			return devices.Convert(ToEditAuxDeviceRequestDto).ToList();
		}

		public static IList<AuxDeviceOperationResult> ToAuxDeviceOperationResults(
			IEnumerable<EditAuxDeviceResultDto> addAuxDeviceResultDtos)
		{
			return addAuxDeviceResultDtos.Select(CreateAuxDeviceOperationResult).ToList();
		}

		private static AuxDeviceOperationResult CreateAuxDeviceOperationResult(EditAuxDeviceResultDto result)
		{
			// Network and maintenance status are set to Unknown here. The device version comes
			// from DeviceEntity and the aux version from AuxDeviceEntity, and the last two
			// arguments are left at default Guid and default ProductType.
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

			// The success flag is true only for DeviceOperationResult.Success, and the raw result
			// is kept alongside it.
			return new AuxDeviceOperationResult(result.ServerId, device, result.Result == DeviceOperationResult.Success, result.Result);
		}

		private static EditAuxDeviceRequestDto ToEditAuxDeviceRequestDto(AuxDevice device)
		{
			// The device must carry an id, both versions and a name, or Parameter.Requires rejects
			// it. Both EntityDtos share the device id but carry separate versions for the device
			// and aux-device records. Credentials are sent as empty strings and the flag as false.
			Parameter.Requires(device.Id.HasValue);
			Parameter.Requires(device.DeviceVersion.HasValue);
			Parameter.Requires(device.AuxDeviceVersion.HasValue);
			Parameter.RequiresNotNull(device.Name);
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
			// Enum.ToObject converts by underlying numeric value, not by name, so ApiMode and
			// ApiModeDto must keep matching values. A value with no named member passes through
			// unchecked; ToApiModeDto works the same way in reverse.
			return (ApiMode)System.Enum.ToObject(typeof(ApiMode), apiMode);
		}

		private static ApiModeDto ToApiModeDto(ApiMode apiMode)
		{
			return (ApiModeDto)System.Enum.ToObject(typeof(ApiModeDto), apiMode);
		}

		/// <summary>
		/// The add command's request: the device's contact info (address, port, credentials, interface) and the security
		/// mode its verification found.
		/// </summary>
		public static AddDeviceRequestDto ToAddDeviceRequestDto(ConfigurableDeviceDto device, RequiredSecurityMode requiredSecurityMode)
		{
			return new AddDeviceRequestDto(
				device.ServerId,
				new ContactInfoDto(device.Address, device.Port, device.UserName, device.Password, device.InterfaceId),
				device.ApiMode,
				device.MacAddress,
				requiredSecurityMode);
		}

		/// <summary>
		/// The add results as operation results; only Success counts as successful.
		/// </summary>
		public static IEnumerable<DeviceOperationResultDto> ToDeviceOperationResultDtos(IEnumerable<AddDeviceResultDto> addResults)
		{
			// A result without a Device leaves the id and version null. A missing ContactInfoDto
			// leaves address, interface id and credentials null and falls back to port 80.
			return addResults.Convert(result =>
				new DeviceOperationResultDto(
					result.ServerId,
					new ConfigurableDeviceDto(
						result.ServerId,
						result.Device?.Id,
						result.Device?.Version,
						result.ContactInfoDto?.Address,
						result.ContactInfoDto?.Port ?? 80,
						result.ContactInfoDto?.InterfaceId,
						result.Model,
						result.Manufacturer,
						result.ApiMode,
						result.MacAddress,
						result.ContactInfoDto?.UserName,
						result.ContactInfoDto?.Password,
						hasDefaultPassword: result.HasDefaultPassword),
					result.Result == DeviceOperationResult.Success,
					result.Result));
		}

		/// <summary>
		/// The connection the credentials verifier checks: the device's address, port and credentials, with digest or
		/// basic authentication as asked.
		/// </summary>
		public static ConnectionInfoDto ToConnectionInfoDto(ConfigurableDeviceDto device, bool useDigest)
		{
			// useDigest is the only value not taken from the device.
			return new ConnectionInfoDto(
				device.ServerId,
				device.ClientTag,
				device.Address,
				device.Port,
				device.ApiMode,
				device.MacAddress,
				device.UserName,
				device.Password,
				useDigest,
				device.InterfaceId);
		}

		/// <summary>
		/// The result a verification error stands for: credentials, communication, firmware and model errors each have
		/// their own, no error is Success, anything else Error.
		/// </summary>
		public static DeviceOperationResult ToDeviceOperationResult(ErrorStatusDto errorStatus)
		{
			// The checks run in this order and the first matching flag wins. For example, a status
			// with both invalid credentials and a communication error maps to UnauthorizedError.
			// Unsupported ONVIF devices and CompanionLine also have their own results.
			if (errorStatus.HasInvalidCredentials)
			{
				return DeviceOperationResult.UnauthorizedError;
			}

			if (errorStatus.IsCommunicationError)
			{
				return DeviceOperationResult.CommunicationError;
			}

			if (errorStatus.IsFirmwareObsolete)
			{
				return DeviceOperationResult.ObsoleteFirmwareVersion;
			}

			if (errorStatus.IsModelNotSupported)
			{
				return DeviceOperationResult.ModelNotSupported;
			}

			if (errorStatus.IsUnsupportedOnvifDevice)
			{
				return DeviceOperationResult.UnsupportedOnvifDevice;
			}

			if (errorStatus.IsCompanionLine)
			{
				return DeviceOperationResult.CompanionLine;
			}

			return errorStatus.HasError ? DeviceOperationResult.Error : DeviceOperationResult.Success;
		}
	}
}
