using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Devices.IO.Data;
using WindowsClientApi.DeviceHandling.IO;

namespace Client.Configuration.Devices.IO
{
    /// <summary>
    /// Server operations on I/O ports; progress variants show UI owned by the given window.
    /// </summary>
    public interface IIOPorts
    {
        /// <summary>
        /// Goes to the server and gets I/O ports.
        /// </summary>
        /// <param name="owner">Owner window to use for load progress UI</param>
        /// <param name="serverId">ServerID indicating which server to connect to.</param>
        /// <param name="specificPorts">If empty/null all ports are returned.</param>
        /// <returns>A collection of I/O port objects.</returns>
        Task<IList<IOPortDO>> GetIOPortsAsync(Window owner, ServerId serverId, IList<int> specificPorts = null);

        /// <summary>
        /// Same as GetIOPortsAsync but shows no progress UI, so no owner window is needed.
        /// </summary>
        Task<IList<IOPortDO>> GetIOPortsNoProgressAsync(ServerId serverId, IList<int> specificPorts = null);

        /// <summary>
        /// Tries to disable specified ports
        /// </summary>
        /// <param name="owner">Owner window to use for delete progress UI</param>
        /// <param name="serverId">ServerID indicating which server to connect to.</param>
        /// <param name="ports">I/O ports to delete. Max 1000 ports.</param>
        /// <returns>A collection of disabled ports or a port with error status</returns>
        Task<IList<IOPortDO>> DisablePortsAsync(Window owner, ServerId serverId, IList<IOPortDO> ports);

        /// <summary>
        /// Goes to the server and updates ports, if some error occurs in any of the ports an exception is thrown
        /// </summary>
        /// <param name="owner">Owner window to use for update progress UI</param>
        /// <param name="serverId">ServerID indicating which server to connect to.</param>
        /// <param name="ports">I/O ports to update. Max 1000 ports.</param>
        /// <returns>A collection of updated I/O port objects or a port with error status</returns>
        Task<IList<IOPortDO>> UpdateAsync(Window owner, ServerId serverId, IList<IOPortDO> ports);

        /// <summary>
        /// Reloads port configuration for the specified devices.
        /// </summary>
        /// <param name="owner">Owner window to use for load progress UI</param>
        /// <param name="serverId">ServerID indicating which server to connect to.</param>
        /// <param name="devices">The devices.</param>
        Task<IList<IOPortDO>> ReloadDevicePortsAsync(Window owner, ServerId serverId, IList<IOPortDeviceDO> devices);

        /// <summary>
        /// Goes to the server and sets state of a port
        /// </summary>
        /// <param name="owner">Owner window to use for progress UI</param>
        /// <param name="serverId">ServerID indicating which server to connect to.</param>
        /// <param name="portId">I/O port that need to be changed</param>
        /// <param name="newState">New state of I/O port</param>
        /// <returns>true if everything went well</returns>
        Task<bool> SetStateAsync(Window owner, ServerId serverId, int portId, IOStateDto newState);
    }
}
