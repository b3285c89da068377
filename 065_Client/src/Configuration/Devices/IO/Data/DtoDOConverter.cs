/*
 * Translates I/O port data between the server transfer objects (DTOs) and the client's bindable
 * data objects (DOs), in both directions. A port list is read in two passes: the devices are
 * converted first into a dictionary keyed by device id, and each port DTO then looks up its device
 * there. As a result, every port that names the same device shares one IOPortDeviceDO instance. In
 * the other direction, port DOs become DTOs carrying only the fields listed in ConvertToDto, and
 * devices are converted separately with a caller-supplied ServerId.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Server.UserPermission.Data;
using WindowsClientApi.DeviceHandling.IO;

namespace Client.Configuration.Devices.IO.Data
{
    internal static class DtoDOConverter
    {
        /// <summary>
        /// The devices dictionary must already hold dto.DeviceId; otherwise the method throws
        /// ArgumentException, and the port is never returned half-built.
        /// </summary>
        internal static IOPortDO ConvertToDo(IOPortDto dto, IDictionary<int, IOPortDeviceDO> devices)
        {
            if (dto == null)
            {
                throw new ArgumentNullException("dto");
            }

            var port = new IOPortDO(dto.Id, dto.Version, dto.ServerId);
            IOPortDeviceDO device;
            // The device is taken by reference from the dictionary, not copied, so an edit to it
            // shows up on every port that shares it.
            if (!devices.TryGetValue(dto.DeviceId, out device))
            {
                throw new ArgumentException("device associated with dto.Id does not exist in devices dictionary", "dto");
            }
            port.Device = device;
            port.Name = dto.Name;
            port.InactiveStateName = dto.InactiveStateName;
            port.ActiveStateName = dto.ActiveStateName;
            port.PortType = dto.PortType;
            port.State = dto.State;
            port.Number = dto.Number;
            port.IsEnabled = dto.IsEnabled;
            port.HasInitialState = dto.HasInitialState;
            port.InitialState = dto.InitialState;
            // Revision travels as an invariant-culture string and is stored as a long. "42"
            // becomes 42L here, and ConvertToDto turns it back into "42". A null or non-numeric
            // value throws from Int64.Parse.
            port.Revision = Int64.Parse(dto.Revision, CultureInfo.InvariantCulture);
            // Privileges stay null when the DTO has none; otherwise only the read and write flags
            // are copied into a new DO.
            port.UserPrivileges = dto.UserPrivileges == null ? null : new Client.Configuration.Server.UserPermission.Data.TotalUserIOPortPrivilegesDO
            {
                HasReadAccess = dto.UserPrivileges.HasReadAccess,
                HasWriteAccess = dto.UserPrivileges.HasWriteAccess
            };

            return port;
        }

        /// <summary>
        /// Copies only Id and Version, the state names, State, IsEnabled, the initial-state pair
        /// and Revision. Device, PortType, Number, UserPrivileges and ServerId are not set on the
        /// returned DTO.
        /// </summary>
        internal static IOPortDto ConvertToDto(IOPortDO port)
        {
            if (port == null)
            {
                throw new ArgumentNullException("port");
            }

            var ioPortDto = new IOPortDto(port.Id, port.Version);
            ioPortDto.Name = port.Name;
            ioPortDto.InactiveStateName = port.InactiveStateName;
            ioPortDto.ActiveStateName = port.ActiveStateName;
            ioPortDto.State = port.State;
            ioPortDto.IsEnabled = port.IsEnabled;
            ioPortDto.HasInitialState = port.HasInitialState;
            ioPortDto.InitialState = port.InitialState;
            ioPortDto.Revision = port.Revision.ToString(CultureInfo.InvariantCulture);

            return ioPortDto;
        }

        internal static IList<IOPortDO> ConvertToDOList(this IOPortListDataDto listData)
        {
            if (listData == null)
            {
                throw new ArgumentNullException("listData");
            }

            // Devices must be converted before ports, because ConvertToDo resolves each port's
            // device from this dictionary.
            IDictionary<int, IOPortDeviceDO> devices = DtoDOConverter.ConvertToDoDictionary(listData.Devices);
            IList<IOPortDO> ioPortDos = DtoDOConverter.ConvertToDOList(listData.Ports, devices);

            return ioPortDos;
        }

        /// <summary>
        /// The list is built eagerly with ToList, so a single port whose device is missing aborts
        /// the whole conversion with ArgumentException.
        /// </summary>
        internal static IList<IOPortDO> ConvertToDOList(IList<IOPortDto> list, IDictionary<int, IOPortDeviceDO> devices)
        {
            return list.Select(dto => ConvertToDo(dto, devices)).ToList();
        }

        internal static IDictionary<int, IOPortDeviceDO> ConvertToDoDictionary(IDictionary<int, IOPortDeviceDto> devices)
        {
            var result = new Dictionary<int, IOPortDeviceDO>();
            foreach (var d in devices)
            {
                // The entry is keyed by the source dictionary's key, not by the converted device's
                // Id, so port lookups depend on those keys matching the DeviceId values.
                result[d.Key] = DtoDOConverter.ConvertToDo(d.Value);
            }

            return result;
        }

        internal static IOPortDeviceDO ConvertToDo(IOPortDeviceDto device)
        {
            return new IOPortDeviceDO
            {
                Id = device.Id,
                Address = device.Address,
                HostName = device.HostName,
                HttpPort = device.HttpPort,
                Name = device.Name,
            };
        }

        /// <summary>
        /// The device DO carries no server, so the caller's serverId goes into the DTO constructor;
        /// the other fields are copied one to one.
        /// </summary>
        internal static IOPortDeviceDto ConvertToDto(this IOPortDeviceDO device, ServerId serverId)
        {
            var deviceDto = new IOPortDeviceDto(serverId)
            {
                Id = device.Id,
                Address = device.Address,
                HostName = device.HostName,
                HttpPort = device.HttpPort,
                Name = device.Name,
            };

            return deviceDto;
        }

        /// <summary>
        /// Builds a new list in input order and converts each port with ConvertToDto, so the same
        /// subset of fields applies to every port.
        /// </summary>
        internal static IList<IOPortDto> ConvertToDtoList(this IList<IOPortDO> ports)
        {
            if (ports == null)
            {
                throw new ArgumentNullException("ports");
            }

            IList<IOPortDto> dtos = new List<IOPortDto>();
            foreach (IOPortDO outPut in ports)
            {
                dtos.Add(DtoDOConverter.ConvertToDto(outPut));
            }

            return dtos;
        }
    }
}
