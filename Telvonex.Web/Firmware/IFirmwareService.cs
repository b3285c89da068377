// Telvonex.Web.Firmware.IFirmwareService: the client of the vendor's firmware portal, written from its callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Web.Firmware
{
    public interface IFirmwareService
    {
        /// <summary>
        /// The firmware portal's address and the access token its calls carry.
        /// </summary>
        void Initialize(string accessToken, string rootAddress);

        /// <summary>
        /// Writes the firmware with the portal's id to the stream, at most maximumLength bytes; progress 0..1.
        /// </summary>
        Task DownloadAsync(int firmwareId, Stream destination, IProgress<double> progress, CancellationToken ct, long maximumLength = long.MaxValue);

        /// <summary>
        /// Writes the firmware file at the address to the stream; progress 0..1.
        /// </summary>
        Task DownloadFirmwareAsync(string downloadPath, Stream destination, IProgress<double> progress, CancellationToken ct);

        /// <summary>
        /// The portal's products and their firmware, read with the MyTelvonex account's credentials.
        /// </summary>
        Task<IReadOnlyList<Product>> GetAllProductsAsync(NetworkCredential credential, CancellationToken ct);

        /// <summary>
        /// The firmware the portal lists.
        /// </summary>
        Task<IReadOnlyList<FirmwareInfo>> GetFirmwaresAsync(CancellationToken ct);

        /// <summary>
        /// The file of the firmware (at its Path), for the MyTelvonex account.
        /// </summary>
        Task<Stream> DownloadFirmwareAsync(NetworkCredential credential, FirmwareInfo firmware, CancellationToken ct);
    }
}
