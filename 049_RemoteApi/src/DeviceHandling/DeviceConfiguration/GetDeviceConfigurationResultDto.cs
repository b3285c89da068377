using System.Runtime.Serialization;

using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.DeviceConfiguration
{
    [DataContract]
    public class GetDeviceConfigurationResultDto
    {
        public GetDeviceConfigurationResultDto(IdDto device, GetDeviceConfigurationResultCodeDto resultCode, DeviceConfigurationDto configuration)
        {
            Device = device;
            ResultCode = resultCode;
            Configuration = configuration;
        }

        [DataMember]
        public IdDto Device { get; private set; }

        [DataMember]
        public GetDeviceConfigurationResultCodeDto ResultCode { get; private set; }

        /// <summary>
        /// This is computed and not a data member, so the receiving side derives it again from
        /// ResultCode; any code other than Ok counts as an error.
        /// </summary>
        public bool HasError => ResultCode != GetDeviceConfigurationResultCodeDto.Ok;

        [DataMember]
        public DeviceConfigurationDto Configuration { get; private set; }
    }
}
