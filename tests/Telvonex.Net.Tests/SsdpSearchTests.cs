using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Stubs.Camera;
using Telvonex.Net.Ssdp;
using Telvonex.Net.Ssdp.Private.Client;
using Telvonex.Net.Ssdp.Private.Common;
using Xunit;

namespace Telvonex.Net.Tests
{
    /// <summary>
    /// SSDP active search from the loopback address; the search settings point the M-SEARCH at the
    /// stand-in camera's port instead of the multicast group.
    /// </summary>
    public sealed class SsdpSearchTests : IDisposable
    {
        private readonly CameraDevice camera = new CameraDevice("root", "pass");

        public SsdpSearchTests()
        {
            camera.Start();
        }

        public void Dispose()
        {
            camera.Dispose();
        }

        [Fact]
        public async Task ActiveSearchFindsTheCamera()
        {
            var loopback = NetworkInterface.GetAllNetworkInterfaces()
                .SelectMany(i => i.GetIPProperties().UnicastAddresses)
                .First(a => a.Address.Equals(IPAddress.Loopback));
            var settings = new SsdpSearchSettings(CameraDevice.UpnpDeviceType, null, SsdpConstants.SearchPacketsTimeToLive, camera.DiscoveryEndPoint);
            var found = new TaskCompletionSource<SsdpDevice>();

            using (var client = new SsdpActiveSearchClient(new SsdpParameters(new[] { loopback }, settings), new SsdpClientFactory(), new SsdpSearchValues()))
            using (var cts = new CancellationTokenSource())
            {
                client.DeviceFound += (_, e) => found.TrySetResult(e.Device);
                var search = client.SearchAsync(cts.Token);
                var first = await Task.WhenAny(found.Task, Task.Delay(TimeSpan.FromSeconds(10)));
                cts.Cancel();
                await Assert.ThrowsAnyAsync<OperationCanceledException>(() => search);
                Assert.Same(found.Task, first);
            }

            var device = found.Task.Result;
            Assert.Equal(CameraDevice.UpnpDeviceType, device.SearchTarget);
            Assert.StartsWith("uuid:" + camera.EndpointUuid.Substring(9), device.UniqueServiceName);
            Assert.Equal(TimeSpan.FromSeconds(1800), device.CacheMaxAge);
            Assert.Equal(new Uri(camera.BaseUri, "rootdesc1.xml"), device.ConnectionHandler.PrimaryConnection.XmlDescriptionLocation);
        }
    }
}
