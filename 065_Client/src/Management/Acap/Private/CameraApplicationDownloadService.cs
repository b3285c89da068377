/*
 * Downloads an application file over HTTP into a local path on a long-running task, turning
 * network, file and access errors into DownloadApplicationException, the failure type
 * AcapInstallation catches.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using System.Net.Http;

namespace Client.Management.Acap.Private
{
    internal class CameraApplicationDownloadService : ICameraApplicationDownloadService
    {
        public Task DownloadFileAsync(Uri downloadUri, string applicationFilePath, CancellationToken ct)
        {
            return LongRunningTask.Run(() => DownloadFileCallAsync(downloadUri, applicationFilePath, ct), ct);
        }

        private static async Task DownloadFileCallAsync(Uri downloadUri, string applicationFilePath, CancellationToken ct)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    Log.Debug("Downloading camera application from {0} to {1}", downloadUri.AbsolutePath, applicationFilePath);
                    // GetStreamAsync is given no token, so cancellation is forwarded by cancelling
                    // the client's pending requests.
                    ct.Register(client.CancelPendingRequests);

                    // FileMode.Create creates the file or overwrites an existing one; the copy
                    // uses an 81920-byte buffer and observes ct.
                    using (Stream responseStream = await client.GetStreamAsync(downloadUri))
                    using (var destinationFileStream = new FileStream(applicationFilePath, FileMode.Create))
                        await responseStream.CopyToAsync(destinationFileStream, 81920, ct);
                }
                catch (HttpRequestException e)
                {
                    // Cancellation exceptions are not caught here, so they reach the caller
                    // unwrapped.
                    throw new DownloadApplicationException("Download of acap application failed.", e);
                }
                catch (IOException e)
                {
                    throw new DownloadApplicationException("Download of acap application failed.", e);
                }
                catch (UnauthorizedAccessException e)
                {
                    throw new DownloadApplicationException("Download of acap application failed.", e);
                }
            }
        }
    }
}
