/*
 * Converts I/O port and port device data between server DTOs and client models, in both
 * directions. A port list arrives with a dictionary of devices keyed by id. The devices are
 * converted first, so that each port model can be linked to its device model through the dto's
 * DeviceId. The reverse path builds port DTOs from models with only id, version, names, states,
 * the enabled flag and the revision, leaving device, port type, port identifier and server id off.
 * Revision is a string in DTOs and a long in models, and both directions use invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Client.Configuration.Server.UserPermission.Data;
using WindowsClientApi.DeviceHandling.IO;

namespace Client.Configuration.IO.Data;

internal static class IOPortConverter
{
    internal static IOPortModel ConvertToModel(IOPortDto dto, IDictionary<int, IOPortDeviceModel> devices)
    {
        Parameter.RequiresNotNull(dto);
        IOPortModel iOPortModel = new IOPortModel(dto.Id, dto.Version, (ServerId)dto.ServerId);
        // A missing device throws, and inside ConvertToModelList this stops the whole list
        // conversion, not just this port.
        if (!devices.TryGetValue(dto.DeviceId, out var value))
        {
            throw new ArgumentException("device associated with dto.Id does not exist in devices dictionary", "dto");
        }
        // The device is the instance stored in the dictionary, so ports on the same device share
        // one device model object.
        iOPortModel.Device = value;
        iOPortModel.Name = dto.Name;
        iOPortModel.InactiveStateName = dto.InactiveStateName;
        iOPortModel.ActiveStateName = dto.ActiveStateName;
        iOPortModel.PortType = (IOPortType)dto.PortType;
        iOPortModel.State = (IOState)dto.State;
        iOPortModel.PortIdentifier = dto.PortIdentifier;
        iOPortModel.IsEnabled = dto.IsEnabled;
        iOPortModel.HasInitialState = dto.HasInitialState;
        iOPortModel.InitialState = (IOState)dto.InitialState;
        // Parsed with invariant culture, so "42" becomes 42 on any machine locale. A non-numeric
        // revision makes long.Parse throw.
        iOPortModel.Revision = long.Parse(dto.Revision, CultureInfo.InvariantCulture);
        iOPortModel.UserPrivileges = DtoDOConverter.ConvertToTotalUserIOPortPrivileges(dto.UserPrivileges);
        return iOPortModel;
    }

    internal static IOPortDto ConvertToDto(IOPortModel port)
    {
        ArgumentNullException.ThrowIfNull(port, "port");
        return new IOPortDto(port.Id, port.Version)
        {
            Name = port.Name,
            InactiveStateName = port.InactiveStateName,
            ActiveStateName = port.ActiveStateName,
            State = (IOStateDto)port.State,
            IsEnabled = port.IsEnabled,
            HasInitialState = port.HasInitialState,
            InitialState = (IOStateDto)port.InitialState,
            Revision = port.Revision.ToString(CultureInfo.InvariantCulture)
        };
    }

    internal static IList<IOPortModel> ConvertToModelList(IOPortListDataDto listData)
    {
        ArgumentNullException.ThrowIfNull(listData, "listData");
        // Devices are converted before ports because each port conversion looks up its device in
        // this dictionary.
        IDictionary<int, IOPortDeviceModel> devices = ConvertToModelDictionary(listData.Devices);
        return ConvertToModelList(listData.Ports, devices);
    }

    internal static IList<IOPortModel> ConvertToModelList(IList<IOPortDto> list, IDictionary<int, IOPortDeviceModel> devices)
    {
        // ToList runs the conversion at once, so a port with an unknown device throws here rather
        // than during later enumeration.
        return list.Select((IOPortDto dto) => ConvertToModel(dto, devices)).ToList();
    }

    internal static IDictionary<int, IOPortDeviceModel> ConvertToModelDictionary(IDictionary<int, IOPortDeviceDto> devices)
    {
        Dictionary<int, IOPortDeviceModel> dictionary = new Dictionary<int, IOPortDeviceModel>();
        foreach (KeyValuePair<int, IOPortDeviceDto> device in devices)
        {
            // The entry is keyed by the source dictionary's key, not by the device's own Id
            // property.
            dictionary[device.Key] = ConvertToModel(device.Value);
        }
        return dictionary;
    }

    internal static IOPortDeviceModel ConvertToModel(IOPortDeviceDto device)
    {
        return new IOPortDeviceModel
        {
            Id = device.Id,
            Address = device.Address,
            HostName = device.HostName,
            HttpPort = device.HttpPort,
            Name = device.Name
        };
    }

    internal static IOPortDeviceDto ConvertToDto(IOPortDeviceModel device, ServerId serverId)
    {
        // The device model stores no server id, so the caller supplies it and it is passed to the
        // DTO constructor as a Guid.
        return new IOPortDeviceDto((Guid)serverId)
        {
            Id = device.Id,
            Address = device.Address,
            HostName = device.HostName,
            HttpPort = device.HttpPort,
            Name = device.Name
        };
    }

    internal static IList<IOPortDto> ConvertToDtoList(IList<IOPortModel> ports)
    {
        ArgumentNullException.ThrowIfNull(ports, "ports");
        // Keeps the order of the input ports.
        IList<IOPortDto> list = new List<IOPortDto>();
        foreach (IOPortModel port in ports)
        {
            list.Add(ConvertToDto(port));
        }
        return list;
    }
}
