/*
 * Turns one range-limited page of devices from RangedEntities into its list, plus a flag that says
 * whether that page includes the final device.
 */
using System.Collections.Generic;
using ExternalApi.AcsApi.Common.Range.Dtos;

namespace ExternalApi.AcsApi.DeviceHandling.Devices.Dtos
{
    public class GetDeviceListRspDto
    {
        public GetDeviceListRspDto(RangedEntities<DeviceDto> rangedDevices)
        {
            this.Devices = rangedDevices.List;
            ContainsLastDevice = rangedDevices.ContainsLast;
        }

        public IList<DeviceDto> Devices { get; }
        
        public bool ContainsLastDevice { get; }
    }
}
