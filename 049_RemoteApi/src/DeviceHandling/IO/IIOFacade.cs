namespace WindowsClientApi.DeviceHandling.IO
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;
    using WindowsClientApi.Common.ServerManagement;

    /// <summary>
    /// Handles I/O port requests from clients.
    /// </summary>
    [ServiceContract]
    public interface IIOFacade
    {
        /// <summary>
        /// Gets Input output port data on a specified Image Server.
        /// </summary>
        /// <param name="serverId">The identifier.</param>
        /// <param name="specificPorts">The specific ports to get data for.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>Input output port data on a specified Image Server.</returns>
        Task<IOPortListDataDto> GetPortsDataAsync(ServerIdDto serverId, IList<int> specificPorts, System.Threading.CancellationToken ct);

        /// <summary>
        /// Update all of the io ports for given list of input and output ports.
        /// </summary>
        /// <param name="serverId">The server id.</param>
        /// <param name="portDtos">The I/O port to modify.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>Updated I/O ports</returns>
        Task<IOPortListDataDto> UpdateAsync(ServerIdDto serverId, IList<IOPortDto> portDtos, System.Threading.CancellationToken ct);

        /// <summary>
        /// Reload given Device IO Ports.
        /// </summary>
        /// <param name="deviceDtos">I/O device list to load.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>Reloaded I/O ports</returns>
        Task<IOPortListDataDto> ReloadAsync(IList<IOPortDeviceDto> deviceDtos, System.Threading.CancellationToken ct);

        /// <summary>
        /// Disables the port with the specified unique identifier.
        /// </summary>
        /// <param name="ports">I/O port list to disable.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>Disabled I/O ports</returns>
        Task<IOPortListDataDto> DisablePortsAsync(IList<IdDto> ports, System.Threading.CancellationToken ct);

        /// <summary>
        /// Set the state for an output port.
        /// </summary>
        /// <param name="portId">ID of the output port.</param>
        /// <param name="newState">New state to set for port.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>An asynchronous task.</returns>
        Task SetOutputStateAsync(IdDto portId, IOStateDto newState, System.Threading.CancellationToken ct);
    }

    /// <summary>
    /// I/O port state enumeration
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute]
    public enum IOStateDto
    {
        /// <summary>
        /// Unknown Io State
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        Unknown,

        /// <summary>
        /// Active Io State
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        Active,

        /// <summary>
        /// Inactive Io State
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        Inactive,

        /// <summary>
        /// Changing Io State
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        Changing,
        // The names the I/O port dialogs give the same states.
        On = Active,
        Off = Inactive,
        High = Active,
        Low = Inactive,
        Undefined = Unknown,
        Pending = Changing,
        // The name the I/O action gives the resting (open circuit) state.
        Open = Inactive
    }

    /// <summary>
    /// I/O port type enumeration
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute]
    public enum IOPortTypeDto
    {
        /// <summary>
        /// Unknown port type
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        Unknown,

        /// <summary>
        /// Input port type
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        Input,

        /// <summary>
        /// Output port type
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        Output
    }
}
