/*
 * Describes the physical device behind a camera: firmware version, network address, audio duplex
 * mode, MAC address, model, product type and API mode. Every value passes through the constructor
 * unchanged and is exposed read-only, with no parsing or checks. Strings such as the firmware
 * version therefore keep whatever format their source used.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.Cameras.Dtos
{
    public class DeviceInformationDto
    {
        public DeviceInformationDto(
            string firmwareVersion,
            string address,
            DuplexModeDto audioCommunicationMode,
            string macAddress,
            string model,
            string productType,
            ApiModeDto apiMode)
        {
            FirmwareVersion = firmwareVersion;
            Address = address;
            AudioCommunicationMode = audioCommunicationMode;
            MacAddress = macAddress;
            Model = model;
            ProductType = productType;
            ApiMode = apiMode;
        }

        public string FirmwareVersion { get; }
        public string Address { get; }
        public DuplexModeDto AudioCommunicationMode { get; }
        public string MacAddress { get; }
        public string Model { get; }
        public string ProductType { get; }
        public ApiModeDto ApiMode { get; }
    }
}
