using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Reflection;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using CA.Core.ApplicationSettings;
using Stubs.Camera;
using Telvonex.DependencyInjection;
using Telvonex.DeviceDiscovery.Private.Protocol.WsDiscovery;
using Telvonex.DeviceDiscovery.Private.Protocol.WsDiscovery.Client;
using Telvonex.Net;
using Telvonex.Onvif;
using Telvonex.Onvif.Common;
using Telvonex.Onvif.ProfileS;
using Xunit;

namespace Telvonex.DeviceDiscovery.Tests
{
    /// <summary>
    /// WS-Discovery on the loopback card: the receiver probes the stand-in camera (the probe
    /// destination set to the camera's port instead of the multicast group) and parses its answer.
    /// </summary>
    public sealed class WsDiscoveryTests : IDisposable
    {
        private readonly CameraDevice camera = new CameraDevice("root", "pass");
        private readonly IContainer container;

        public WsDiscoveryTests()
        {
            camera.Start();
            WsDiscoveryClient.ProbeDestination = camera.DiscoveryEndPoint;
            SettingsService.Register(DispatchProxy.Create<IServerAdminSettings, NoAdminSettings>());
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblyOf<OnvifDevice>();
            builder.RegisterAsSingleInstance<IHttpsValidationService>(new RejectingHttpsValidation());
            container = builder.Build();
        }

        public void Dispose()
        {
            container.Dispose();
            camera.Dispose();
        }

        private static NetworkInterfaceWithAddresses Loopback()
        {
            var loopback = NetworkInterface.GetAllNetworkInterfaces().First(i => i.NetworkInterfaceType == NetworkInterfaceType.Loopback);
            var addresses = loopback.GetIPProperties().UnicastAddresses.Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork).ToList();
            return new NetworkInterfaceWithAddresses(loopback, addresses);
        }

        private async Task<DiscoveredDevice> ProbeAsync(bool discoverTelvonexOnvifCameras, TimeSpan wait)
        {
            var found = new TaskCompletionSource<DiscoveredDevice>();
            using (var receiver = new WsDiscoveryReceiver(Loopback(), discoverTelvonexOnvifCameras, container.Resolve<IProfileSComplianceService>()))
            {
                receiver.DeviceDiscovered += (_, e) => found.TrySetResult(e.Device);
                await receiver.RequestAnnouncementAsync(CancellationToken.None);
                return await Task.WhenAny(found.Task, Task.Delay(wait)) == found.Task ? found.Task.Result : null;
            }
        }

        [Fact]
        public async Task FindsTheCameraAndItsDeviceService()
        {
            var device = await ProbeAsync(true, TimeSpan.FromSeconds(10));

            Assert.NotNull(device);
            Assert.Equal(IPAddress.Loopback, device.IPAddress);
            Assert.Equal(camera.HttpPort, device.HttpPort);
            Assert.Equal(-1, device.HttpsPort);
            Assert.Equal(ApiMode.Onvif, device.ApiMode);
            Assert.Equal("Telvonex", device.Manufacturer);
            Assert.Equal(camera.Model, device.ModelName);
            Assert.Equal(camera.EndpointUuid.Substring(camera.EndpointUuid.LastIndexOf(':') + 1), device.DiscoveryId.Value);
        }

        [Fact]
        public async Task TelvonexCamerasAreIgnoredUnlessAskedFor()
        {
            var device = await ProbeAsync(false, TimeSpan.FromSeconds(2));

            Assert.Null(device);
        }

        /// <summary>No administrator settings stored: every setting reads as its default (no value).</summary>
        public class NoAdminSettings : DispatchProxy
        {
            protected override object Invoke(MethodInfo targetMethod, object[] args) =>
                targetMethod.ReturnType.IsValueType && Nullable.GetUnderlyingType(targetMethod.ReturnType) == null
                    ? Activator.CreateInstance(targetMethod.ReturnType)
                    : null;
        }

        private sealed class RejectingHttpsValidation : IHttpsValidationService
        {
            public bool ValidateCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) => false;
        }
    }
}
