using System;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Stubs.Camera;
using Telvonex.DependencyInjection;
using Telvonex.Onvif;
using Telvonex.Onvif.Common;
using Telvonex.Onvif.Common.ServiceCommunication;
using Telvonex.Onvif.Devices;
using Telvonex.Onvif.Media;
using Xunit;

namespace Telvonex.Onvif.Tests
{
    /// <summary>
    /// ONVIF calls to the stand-in camera through the services the container builds from the
    /// "Telvonex.Onvif" assembly, as the server joins it.
    /// </summary>
    public sealed class OnvifDeviceTests : IDisposable
    {
        private readonly CameraDevice camera = new CameraDevice("root", "pass");
        private readonly IContainer container;

        public OnvifDeviceTests()
        {
            camera.Start();
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblyOf<OnvifDevice>();
            // The server supplies certificate validation; plain HTTP never asks it.
            builder.RegisterAsSingleInstance<IHttpsValidationService>(new RejectingHttpsValidation());
            container = builder.Build();
        }

        public void Dispose()
        {
            container.Dispose();
            camera.Dispose();
        }

        private OnvifDevice Camera(string password) =>
            new OnvifDevice(OnvifProtocolMode.Http, "127.0.0.1", camera.HttpPort, new NetworkCredential("root", password));

        [Fact]
        public async Task ReadsDeviceInformationAndProfiles()
        {
            var device = Camera("pass");

            var information = await container.Resolve<IOnvifDeviceService>().GetDeviceInformationAsync(device, CancellationToken.None);
            var profiles = await container.Resolve<IOnvifMediaService>().GetProfilesAsync(device, CancellationToken.None);

            Assert.Equal("TELVONEX", information.Manufacturer);
            Assert.Equal(camera.Model, information.Model);
            Assert.Equal(camera.FirmwareVersion, information.FirmwareVersion);
            var profile = Assert.Single(profiles);
            Assert.Equal("profile_1_h264", profile.ProfileId.Token);
            Assert.True(profile.IsFixed);
            Assert.Equal(1920, profile.VideoEncoder.VideoResolution.Width);
        }

        [Fact]
        public async Task WrongPasswordIsReportedAsUnauthorized()
        {
            var service = container.Resolve<IOnvifDeviceService>();

            await Assert.ThrowsAsync<UnauthorizedException>(() => service.GetDeviceInformationAsync(Camera("wrong"), CancellationToken.None));
        }

        [Fact]
        public async Task AnUnsupportedOperationIsAResponseError()
        {
            var service = container.Resolve<IOnvifDeviceService>();

            await Assert.ThrowsAsync<OnvifResponseException>(() => service.GetNtpAsync(Camera("pass"), CancellationToken.None));
        }

        [Fact]
        public void AnIPv6AddressIsBracketedInTheBaseUrl()
        {
            var device = new OnvifDevice(OnvifProtocolMode.Http, "fe80::1", 8080, new NetworkCredential("root", "pass"));

            Assert.Equal("[fe80::1]", device.BaseUrl.Host);
            Assert.Equal(8080, device.BaseUrl.Port);
        }

        [Fact]
        public async Task AnOperationWithoutResultCompletes()
        {
            // A device service that lists itself in its capabilities and acknowledges any other call.
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add($"http://127.0.0.1:{port}/");
                listener.Start();
                _ = Task.Run(async () =>
                {
                    while (true)
                    {
                        var context = await listener.GetContextAsync();
                        var request = new System.IO.StreamReader(context.Request.InputStream).ReadToEnd();
                        var body = request.Contains("GetCapabilities")
                            ? $"<tds:GetCapabilitiesResponse><tds:Capabilities><tt:Device><tt:XAddr>http://127.0.0.1:{port}/onvif/device_service</tt:XAddr></tt:Device></tds:Capabilities></tds:GetCapabilitiesResponse>"
                            : "<tds:SetRelayOutputStateResponse/>";
                        var reply = System.Text.Encoding.UTF8.GetBytes("<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\" xmlns:tds=\"http://www.onvif.org/ver10/device/wsdl\" " +
                            $"xmlns:tt=\"http://www.onvif.org/ver10/schema\"><s:Body>{body}</s:Body></s:Envelope>");
                        context.Response.ContentType = "application/soap+xml; charset=utf-8";
                        context.Response.OutputStream.Write(reply, 0, reply.Length);
                        context.Response.Close();
                    }
                });
                var device = new OnvifDevice(OnvifProtocolMode.Http, "127.0.0.1", port, new NetworkCredential("root", "pass"));

                await container.Resolve<IOnvifDeviceService>().SetRelayOutputStateAsync(device, new RelayOutputId("1"), RelayLogicalState.Active, CancellationToken.None);
            }
        }

        private sealed class RejectingHttpsValidation : IHttpsValidationService
        {
            public bool ValidateCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) => false;
        }
    }
}
