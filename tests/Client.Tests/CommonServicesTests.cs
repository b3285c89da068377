using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AcsConfig.ApplicationSettings;
using CA.Core.ApplicationSettings;
using Client.Common.Cameras;
using Client.Common.FileTransferring;
using CA.Core.Security.Cryptography;
using Client.Common;
using Client.Common.Firmware;
using Client.Common.Firmware.FirmwareListFetch;
using Client.Common.SecureRemoteAccessV2.Private;
using Client.Common.SecureRemoteAccessV2.Proxy.Private;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common.FileStreaming;
using WindowsClientApi.DeviceHandling.Firmware.Dtos;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Camera names as keys, file downloads and firmware data of the client's common services.
    /// </summary>
    public class CommonServicesTests
    {
        [Theory]
        [InlineData("Cam01", "Cam1")]
        [InlineData("Lobby 5b", "LOBBY 5B")]
        public void CameraDisplayName_EqualNames_AreOneKey(string first, string second)
        {
            var names = new HashSet<CameraDisplayName> { new CameraDisplayName(first), new CameraDisplayName(second) };

            Assert.Single(names);
        }

        [Fact]
        public async Task DownloadToStream_EndsTheDownloadSession()
        {
            var ended = false;
            var facade = Fake<IFileStreamingFacade>.Create((name, args) =>
            {
                if (name == nameof(IFileStreamingFacade.DownloadBlockAsync))
                    return Task.FromResult((int)args[2] == 0 ? new byte[] { 1, 2 } : null);
                if (name == nameof(IFileStreamingFacade.EndDownloadAsync))
                    ended = true;
                return null;
            });

            using (var stream = new MemoryStream())
            {
                await new FileTransfer(facade).DownloadFileAsync(ServerId.Empty, Guid.NewGuid(), stream, null, null, CancellationToken.None);
            }

            Assert.True(ended);
        }

        [Fact]
        public void FirmwareOnDevice_ForADownloadedModel_RecordsTheServer()
        {
            var model = new FirmwareInfoModel(Firmware(Guid.NewGuid(), null, null, "/tmp/firmware.bin", FirmwareStatusDto.DownloadedRepositoryAvailableFirmware), null);
            var server = Guid.NewGuid();

            model.Update(Firmware(server, 7, 42, null, FirmwareStatusDto.FirmwareOnDevice));

            Assert.Equal(7, Assert.Single(model.AvailableOnServers).Value);
            Assert.Equal(FirmwareStatusDto.DownloadedRepositoryAvailableFirmware, model.FirmwareStatus);
        }

        [Fact]
        public async Task FirmwareList_PlainTextError_ThrowsHttpRequestException()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var server = new HttpListener();
            server.Prefixes.Add($"http://127.0.0.1:{port}/");
            server.Start();
            try
            {
                var serve = server.GetContextAsync().ContinueWith(request =>
                {
                    var response = request.Result.Response;
                    response.StatusCode = 500;
                    var body = Encoding.UTF8.GetBytes("Internal Server Error");
                    response.OutputStream.Write(body, 0, body.Length);
                    response.Close();
                });
                var fetcher = new FirmwareListFetcher();
                fetcher.Initialize("key", new Uri($"http://127.0.0.1:{port}/firmwares"));

                // (the tests reference no System.Net.Http, so the exception is named)
                var error = await Record.ExceptionAsync(() => fetcher.GetFirmwaresAsync(CancellationToken.None));
                Assert.Equal("System.Net.Http.HttpRequestException", error?.GetType().FullName);
                await serve;
            }
            finally
            {
                server.Close();
            }
        }

        [Fact]
        public void ProxyProcess_StoppedAfterAFailedStart_IsNotAlive()
        {
            // no p2pproxy.exe beside the tests, so the start fails
            var proxy = new ProxyProcess(new AcsLocations(Fake<IProductInformation>.Create(), new DynamicPaths()), Fake<IAggregatedProxyTelemetryService>.Create());
            Assert.False(proxy.Start("credentials", 8080));

            proxy.Stop();

            Assert.False(proxy.Alive());
        }

        [Fact]
        public void DataUsage_Start_FirstPollAsksForAToken()
        {
            // the first poll runs on the pool as Start returns; it must see the service started
            for (var i = 0; i < 2000; i++)
            {
                var asked = new ManualResetEventSlim();
                var connect = Fake<ITelvonexConnectService>.Create((name, args) =>
                {
                    if (name == nameof(ITelvonexConnectService.GetAccessTokenAsync))
                        asked.Set();
                    return null;
                });
                var service = new SecureRemoteAccessV2DataUsageService(connect);

                service.Start("organization", new EncryptedString { EncryptedValue = "sid" });

                Assert.True(asked.Wait(5000), "poll " + i);
                service.Stop();
            }
        }

        private static FirmwareInfoDto Firmware(Guid server, int? id, int? firmwareId, string downloadPath, FirmwareStatusDto status)
        {
            return new FirmwareInfoDto(server, id, 1, firmwareId, new[] { "A" }, "1.0", downloadPath, "Active", "hash", status);
        }
    }
}
