using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Configuration.IO.Data;
using WindowsClientApi.DeviceHandling.IO;

namespace Client.Configuration.IO;

/// <summary>
/// The I/O ports of a server, read and changed with a progress dialog over the owner (except the NoProgress read).
/// A null list asks for every port; a null result means the ports could not be read.
/// </summary>
public interface IIOPorts
{
    Task<IList<IOPortModel>?> GetIOPortsAsync(Window owner, ServerId serverId, IList<Int32>? specificPorts = null);

    Task<IList<IOPortModel>?> GetIOPortsAsync(IViewModelBase owner, ServerId serverId, IList<Int32>? specificPorts = null);

    Task<IList<IOPortModel>?> GetIOPortsNoProgressAsync(ServerId serverId, IList<Int32>? specificPorts = null);

    Task DisablePortsAsync(Window owner, ServerId serverId, IList<IOPortModel> ports);

    Task UpdateAsync(Window owner, ServerId serverId, IList<IOPortModel> ports);

    Task ReloadDevicePortsAsync(Window owner, ServerId serverId, IList<IOPortDeviceModel> devices);

    Task<bool> SetStateAsync(IViewModelBase owner, ServerId serverId, int portId, IOState newState);
}
