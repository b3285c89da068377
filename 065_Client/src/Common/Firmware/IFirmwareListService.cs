namespace Client.Common.Firmware {
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;
    using WindowsClientApi.Common;
    using WindowsClientApi.DeviceHandling.Firmware;
    using WindowsClientApi.DeviceHandling.Firmware.Dtos;

    /// <summary>
    /// Responsible for all calls to TELVONEX web site (MyTelvonex) in the context of latest firmware list.
    /// </summary>
    public interface IFirmwareListService {
        /// <summary>
        /// Merge the firmwares from different LatestFirmwaresDto
        /// Select the one with newest version if there are entries with same model
        /// </summary>
        /// <param name="firmwareLists"></param>
        /// <param name="newestLatestFirmwares"> </param>
        IEnumerable<FirmwareInfo> Merge(IEnumerable<LatestFirmwaresDto> firmwareLists, LatestFirmwaresDto newestLatestFirmwares);

        /// <summary>
        /// Get a list of latest firmwares from the TELVONEX web site (MyTelvonex).
        /// </summary>
        /// <param name="models"></param>
        /// <param name="owner"></param>
        /// <param name="title"></param>
        Task<IEnumerable<LatestFirmwaresDto>> GetLatestFirmwareListAsync(IEnumerable<ModelDto> models, ViewModelBase owner, string title);

        /// <summary>
        /// The same as the overload above, but it shows no UI and honours cancellation.
        /// </summary>
        Task<IEnumerable<LatestFirmwaresDto>> GetLatestFirmwareListAsync(IEnumerable<ModelDto> models, CancellationToken ct);

        /// <summary>
        /// Get devices with new firmware for the servers.
        /// </summary>
        /// <param name="serverIds">The server Ids.</param>
        Task<IEnumerable<IdDto>> GetDevicesWithNewFirmwareAsync(IEnumerable<ServerId> serverIds);
    }
}
