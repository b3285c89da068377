// Telvonex.Web.Firmware.FirmwareService: the client of the vendor's firmware portal, written from its callers.
// Files at a plain address are downloaded; the portal (firmware by id) can't be reached here and answers "no contact".
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Web.Firmware
{
    public class FirmwareService : IFirmwareService
    {
        private static readonly HttpClient Client = new HttpClient();

        private string rootAddress;

        public void Initialize(string accessToken, string rootAddress)
        {
            this.rootAddress = rootAddress;
        }

        public Task DownloadAsync(int firmwareId, Stream destination, IProgress<double> progress, CancellationToken ct, long maximumLength = long.MaxValue)
        {
            throw new NoContactWebException($"The firmware portal {rootAddress} can't be reached (firmware {firmwareId})");
        }

        public Task<IReadOnlyList<Product>> GetAllProductsAsync(NetworkCredential credential, CancellationToken ct)
        {
            return Task.FromException<IReadOnlyList<Product>>(new NoContactWebException($"The firmware portal {rootAddress} can't be reached"));
        }

        public Task<IReadOnlyList<FirmwareInfo>> GetFirmwaresAsync(CancellationToken ct)
        {
            return Task.FromException<IReadOnlyList<FirmwareInfo>>(new NoContactWebException($"The firmware portal {rootAddress} can't be reached"));
        }

        /// <summary>
        /// The file is read into memory, so the stream stays readable after the response has ended. Files at a plain
        /// address need no sign-in, so the account's credentials are not sent.
        /// </summary>
        public async Task<Stream> DownloadFirmwareAsync(NetworkCredential credential, FirmwareInfo firmware, CancellationToken ct)
        {
            var file = new MemoryStream();
            await DownloadFirmwareAsync(firmware.Path, file, null, ct).ConfigureAwait(false);
            file.Position = 0;
            return file;
        }

        public async Task DownloadFirmwareAsync(string downloadPath, Stream destination, IProgress<double> progress, CancellationToken ct)
        {
            using (var response = await Client.GetAsync(downloadPath, HttpCompletionOption.ResponseHeadersRead, ct).ConfigureAwait(false))
            {
                if (!response.IsSuccessStatusCode)
                {
                    throw new TelvonexWebException($"Download of {downloadPath} failed: {(int)response.StatusCode} {response.ReasonPhrase}");
                }

                var length = response.Content.Headers.ContentLength;
                using (var source = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                {
                    var buffer = new byte[81920];
                    long total = 0;
                    int read;
                    while ((read = await source.ReadAsync(buffer, 0, buffer.Length, ct).ConfigureAwait(false)) > 0)
                    {
                        await destination.WriteAsync(buffer, 0, read, ct).ConfigureAwait(false);
                        total += read;
                        if (length > 0)
                        {
                            progress?.Report((double)total / length.Value);
                        }
                    }
                }
            }

            progress?.Report(1.0);
        }
    }
}
