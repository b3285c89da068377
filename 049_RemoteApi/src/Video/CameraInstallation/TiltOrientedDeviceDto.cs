/*
 * Describes a discovered device after tilt orientation: its identifier, MAC address and model, its
 * password requirements and an error status.
 */
using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace WindowsClientApi.Video.CameraInstallation {

    [DataContract]
    public class TiltOrientedDeviceDto {

		/// <summary>
		/// The isViewAreaDevice parameter is stored as HasMultipleViewAreas.
		/// </summary>
		public TiltOrientedDeviceDto(Guid deviceIdentifier, string macAddress, string model, bool isPasswordProtected, int maxPasswordLength, ErrorStatusDto errorStatusDto, bool isViewAreaDevice) {
			DeviceIdentifier = deviceIdentifier;
			MacAddress = macAddress;
			Model = model;
			IsPasswordProtected = isPasswordProtected;
			MaxPasswordLength = maxPasswordLength;
			ErrorStatusDto = errorStatusDto;
            HasMultipleViewAreas = isViewAreaDevice;
		}

		[DataMember]
		public Guid DeviceIdentifier {get; private set;}

		[DataMember]
		public string MacAddress {get; private set;}

		[DataMember]
		public string Model {get; private set;}

		[DataMember]
		public bool IsPasswordProtected {get; private set;}

		/// <summary>
		/// MaxPasswordLength is only carried as a value; nothing here checks a password against it.
		/// </summary>
		[DataMember]
		public int MaxPasswordLength {get; private set;}

		[DataMember]
		public ErrorStatusDto ErrorStatusDto {get; private set;}

		[DataMember]
		public bool HasMultipleViewAreas {get; private set;}
    }
}
