/*
 * Takes an API key and base address through Initialize, then returns firmware entries from
 * GetFirmwaresAsync, cancellable by token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Common.Firmware.FirmwareListFetch
{
    public interface IFirmwareListFetcher
    {
        void Initialize(string firmwareApiKey, Uri baseUrl);

        Task<IReadOnlyList<FirmwareData>> GetFirmwaresAsync(CancellationToken ct);
    }
}
