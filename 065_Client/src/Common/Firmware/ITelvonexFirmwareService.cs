using System.Threading.Tasks;

namespace Client.Common.Firmware {
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Telvonex.Core.Threading;
    using Telvonex.UI.Mvvm;
    using WindowsClientApi.Common.MyTelvonex.Dtos;
    using WindowsClientApi.DeviceHandling.Firmware;
    using WindowsClientApi.DeviceHandling.Firmware.Dtos;

    /// <summary>
    /// Responsible for all calls to Telvonex web site (MyTelvonex) in the context of firmware handling.
    /// </summary>
    public interface ITelvonexFirmwareService {
        /// <summary>
        /// Retrieve firmwares from internet (TELVONEX). Downloads the firmwares, both meta data and the resource files.
        /// </summary>
        /// <param name="toDownload">Firmwares to download from TELVONEX</param>
        /// <param name="account">MyTelvonex email and password.</param>
        /// <param name="progress">Used to report the progress is the already started operation.</param>
        /// <param name="ct"><see cref="CancellationToken"/> to use.</param>
        /// <returns>The task being executed.</returns>
        Task RetrieveFirmwaresFromInternetAsync(IList<FirmwareInfo> toDownload, MyTelvonexAccountDto account, Telvonex.Core.Threading.IProgress<int> progress, CancellationToken ct);

        /// <summary>
        /// Refreshes the server firmware lists using the given online mode and returns the time the
        /// lists were cached. It may prompt for an account when online.
        /// </summary>
        Task<DateTime?> UpdateFirmwareListAsync(IViewModelBase owner, string title, bool isOnline);

        /// <summary>
        /// Refreshes the lists using the stored online mode and account, then returns the latest
        /// firmware for the given models.
        /// </summary>
        Task<IEnumerable<LatestFirmwaresDto>> UpdateAndRetrieveFirmwareListAsync(IViewModelBase owner, string title, IEnumerable<ModelDto> models);
    }
}
