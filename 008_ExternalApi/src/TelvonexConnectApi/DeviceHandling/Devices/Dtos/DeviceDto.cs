/*
 * Holds a device's id type and the device description: id, name list, API mode used, product type,
 * MAC, address, HTTP port and credentials, all read-only after construction.
 */
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Text;

using System.Collections.Generic;

namespace ExternalApi.TelvonexConnectApi.DeviceHandling.Devices.Dtos
{
    public class DeviceIdDto
    {
        public DeviceIdDto(string id) =>
            Id = id;

        public string Id { get; }
    }

    public class DeviceDto
    {
        /// <summary>
        /// Name is a list of strings rather than one string; the userName argument is stored in
        /// Username; none of the nine arguments is checked.
        /// </summary>
        public DeviceDto(
            DeviceIdDto deviceId,
            IReadOnlyList<string> name,
            ApiModeDto apiModeUsed,
            string productType,
            string mac,
            string address,
            int httpPort,
            string userName,
            string password)
        {
            DeviceId = deviceId;
            Name = name;
            ApiModeUsed = apiModeUsed;
            ProductType = productType;
            Mac = mac;
            Address = address;
            HttpPort = httpPort;
            Username = userName;
            Password = password;
        }

        public DeviceIdDto DeviceId { get; }
        public IReadOnlyList<string> Name { get; }
        public ApiModeDto ApiModeUsed { get; }
        public string ProductType { get; }
        public string Mac { get; }
        public string Address { get; }
        public int HttpPort { get; }
        public string Username { get; }
        public string Password { get; }
    }
}
