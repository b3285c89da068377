/*
 * Downloads the client MSI installer into a new temporary folder over one of three transports.
 * DownloadMsiClientAsync creates the folder and updates the connecting view model's description.
 * It then either uses the old TCP remoting connection, or tries an HTTPS API Gateway download and
 * falls back to chunked remoting when that returns false. Each helper writes the installer to the
 * same setup path through File.OpenWrite. Cancellation is rethrown to the caller, while other
 * non-fatal failures are stored on the returned result instead of being thrown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Client;
using CA.Core.OldClientSwitch;
using Client.Application.LogOn.Private.UI;
using Client.Properties;
using WindowsClientApi.Services.ClientInstaller;
using Telvonex.Remoting.Common;

namespace Client.Application.LogOn.Private.ClientSwitch
{
    internal class ClientDownloader : IClientDownloader
    {
        /// <summary>
        /// The file name is fixed, but it lives inside a per-call GUID folder, so each download
        /// gets its own path.
        /// </summary>
        private const string ClientSetupName = "AcsSetup.msi";
        private readonly IConnectingControlViewModel connectingControlViewModel;
        private readonly IFileOperations fileOperations;
        private readonly IClientInstallerFacade clientInstallerFacade;
        private readonly IOldClientSwitchClientService oldClientSwitchClientService;

        public ClientDownloader(
            IConnectingControlViewModel connectingControlViewModel,
            IFileOperations fileOperations,
            IClientInstallerFacade clientInstallerFacade,
            IOldClientSwitchClientService oldClientSwitchClientService)
        {
            this.connectingControlViewModel = connectingControlViewModel;
            this.fileOperations = fileOperations;
            this.clientInstallerFacade = clientInstallerFacade;
            this.oldClientSwitchClientService = oldClientSwitchClientService;
        }

        public async Task<DownloadClientResult> DownloadMsiClientAsync(RemoteUri serverUri, bool useOldClientSwitch, CancellationToken ct)
        {
            var ourTempDir = Path.GetTempPath();
            // A fresh GUID subfolder keeps repeated or concurrent downloads from writing to the
            // same file.
            var tempDir = Path.Combine(ourTempDir, Guid.NewGuid().ToString());
            Directory.CreateDirectory(tempDir);
            var clientSetupPath = Path.Combine(tempDir, ClientSetupName);
            Log.Debug("Temp file path is {0}", clientSetupPath);

            connectingControlViewModel.ConnectionDescription = Resources.LogOnPage_DownloadOfInstallerProgress;
            // A cancellation here is thrown before the try block, so neither catch handler runs
            // and no download is attempted.
            ct.ThrowIfCancellationRequested();

            // The result always carries the setup path, and on failure its Exception is set
            // instead of the method throwing.
            var result = new DownloadClientResult(clientSetupPath);

            try
            {
                var sw = Stopwatch.StartNew();

                if (useOldClientSwitch)
                {
                    Log.Debug("Downloading a client using old client switch");
                    await DownloadClientMsiWithTcpRemotingAsync(serverUri, clientSetupPath, ct);
                }
                else
                {
                    Log.Debug("Downloading a client using API Gateway");
                    // The gateway helper throws only for caller cancellation, so false here covers
                    // HTTP errors, timeouts and other non-fatal failures.
                    if (!await TryDownloadClientMsiWithApiGatewayAsync(serverUri, clientSetupPath, ct))
                    {
                        Log.Debug("API Gateway download failed - trying Remoting");
                        await DownloadClientMsiWithRemotingAsync(serverUri, clientSetupPath, ct);
                    }
                }

                Log.Debug($"Finished client download in {sw.Elapsed}");
            }
            catch (OperationCanceledException)
            {
                Log.Info("Download of client installer file was canceled.");
                fileOperations.RemoveFolder(clientSetupPath);
                throw;
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log.Warn("Download of installer failed: {0}", exception);
                fileOperations.RemoveFolder(clientSetupPath);
                // Failure is reported through the result so the caller decides how to react.
                result.Exception = exception;
            }

            return result;
        }

        /// <summary>
        /// Returns true only after the whole response body has been copied to the file.
        /// </summary>
        private async Task<bool> TryDownloadClientMsiWithApiGatewayAsync(RemoteUri serverUri, string clientSetupPath, CancellationToken ct)
        {
            using var fs = File.OpenWrite(clientSetupPath);
            // TLS trust is decided by serverUri's CustomCertificateValidator, given an endpoint
            // built from the server's host and port.
            var messageHandler = new HttpClientHandler
            {
                ServerCertificateCustomValidationCallback = (message, certificate, chain, sslPolicyError) => serverUri.CustomCertificateValidator(
                    certificate!, sslPolicyError, chain!, new DnsEndPoint(serverUri.Host, serverUri.Port))
            };
            using var httpClient = new HttpClient(messageHandler);
            // The request reuses the remoting server's host and port, but always uses HTTPS with a
            // fixed gateway path.
            var uri = new UriBuilder
                      {
                          Scheme = Uri.UriSchemeHttps,
                          Host = serverUri.Host,
                          Port = serverUri.Port,
                          Path = "/ApiGateway/v1/ClientInstaller"
                      }.Uri;

            var request = new HttpRequestMessage(HttpMethod.Get, uri);
            Log.Info($"Downloading client installer from '{uri}'");
            try
            {
                var response = await httpClient.SendAsync(request, ct);
                // A non-success status throws HttpRequestException, which the general catch below
                // turns into false.
                response.EnsureSuccessStatusCode();
                await response.Content.CopyToAsync(fs);
            }
            catch (OperationCanceledException)
            {
                // HttpClient's own timeout also surfaces as OperationCanceledException, so only a
                // canceled ct is rethrown and a timeout falls through to false.
                ct.ThrowIfCancellationRequested();
                Log.Info("Download from Api Gateway timed out");
                return false;
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log.Warn($"Failed to download client MSI: {exception}");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requests numbered chunks starting at 0 until the server flags the last one; for example,
        /// a three-chunk installer sends requests 0, 1 and 2.
        /// </summary>
        private async Task DownloadClientMsiWithRemotingAsync(RemoteUri serverUri, string clientSetupPath, CancellationToken ct)
        {
            using var fs = File.OpenWrite(clientSetupPath);
            var isLastChunk = false;
            var chunk = 0;
            while (!isLastChunk)
            {
                var request = new ClientInstallerRequestDto(chunk);
                var response = await clientInstallerFacade.DownloadClientAsync(serverUri, request, ct);
                var bytesRead = response.BytesRead;
                // An empty chunk stops the download with an error instead of continuing to request
                // more chunks.
                if (bytesRead == 0)
                {
                    throw new ClientDownloadException("Received no data from server");
                }
                // Writes no more than the array holds, even if BytesRead reports a larger count.
                await fs.WriteAsync(response.Data, 0, Math.Min(response.Data.Length, bytesRead), ct);
                isLastChunk = response.IsLastChunk;
                chunk++;
            }
        }

        private async Task DownloadClientMsiWithTcpRemotingAsync(RemoteUri serverUri, string clientSetupPath, CancellationToken ct)
        {
            // Declared before the file stream, so the stream is disposed first and the connection
            // last.
            using var clientSwitchConnection = await oldClientSwitchClientService.ConnectToOldRemotingProtocolAsync(serverUri, ct);
            using var fs = File.OpenWrite(clientSetupPath);
            await clientSwitchConnection.DownloadClientInstallerAsync(fs, ct);
        }
    }
}
