namespace Telvonex.Firmware.FirmwareInfo
{
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Interface for different classes that can read firmware file.
    /// </summary>
    public interface IFirmwareFileInfoReader
    {
        /// <summary>
        /// Firmware file information
        /// </summary>
        /// <param name="path">
        /// Path of the firmware file.
        /// </param>
        /// <param name="ct">
        /// Cancellation token.
        /// </param>
        /// <returns>Task of type <see cref="FirmwareFileInfo"/></returns>
        Task<FirmwareFileInfo> GetFirmwareFileInfoAsync(string path, CancellationToken ct);

        /// <summary>
        /// Firmware file information
        /// </summary>
        /// <param name="stream">
        /// A stream containing a firmware file.
        /// </param>
        /// <param name="ct">
        /// Cancellation token.
        /// </param>
        /// <returns>Task of type <see cref="FirmwareFileInfo"/></returns>
        Task<FirmwareFileInfo> GetFirmwareFileInfoAsync(Stream stream, CancellationToken ct);
    }
}
