using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using System.Collections.Generic;
using Client.Common.Firmware;

namespace Client.Management.Firmware.Private
{
    /// <summary>
    /// Lets the user pick firmware files from disk without uploading them anywhere.
    /// </summary>
    internal interface IBrowseFirmwareFileService
    {
        /// <summary>
        /// Loads multiple firmware files with browse dialog. Handles errors.
        /// Returns firmware files including information from browse file.
        /// The firmware files are not uploaded to any server.
        /// </summary>
        Task<IReadOnlyList<FirmwareInfoModel>> BrowseFirmwaresAsync(IViewModelBase owner, string title, IList<string> hardwareIds);
    }
}
