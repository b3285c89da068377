using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using DeviceCommunication.DeviceInteraction;
using DeviceCommunication.Service.TimeApi;
using HttpClientManagement;
using Stubs.Camera;
using Telvonex.DependencyInjection;
using Xunit;

namespace DeviceCommunication.Tests
{
    /// <summary>
    /// The time API of the stand-in camera, reached as the programs join these assemblies: by
    /// scanning "DeviceCommunication" and "HttpClientManagement" into the container.
    /// </summary>
    public sealed class TimeApiTests : IDisposable
    {
        private static readonly DateTime CameraClock = new DateTime(2026, 12, 13, 10, 0, 0, DateTimeKind.Utc);
        private readonly CameraDevice camera = new CameraDevice("root", "pass") { UtcClock = () => CameraClock };
        private readonly IContainer container;

        public TimeApiTests()
        {
            camera.Start();
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblyOf<TimeApiService>();
            builder.RegisterAllTypesInAssemblyOf<HttpClientManager>();
            container = builder.Build();
        }

        public void Dispose()
        {
            container.Dispose();
            camera.Dispose();
        }

        private DeviceConnectInfo Camera(string password) =>
            new DeviceConnectInfo("127.0.0.1", camera.HttpPort, Protocol.Http, "root", password, PasswordEncryption.Digest);

        [Fact]
        public async Task ReadsTheCameraTimeOverDigest()
        {
            var timeApi = container.Resolve<ITimeApiService>();

            var response = await timeApi.GetDateTimeInfoAsync(Camera("pass"), CancellationToken.None);

            Assert.True(response.IsValid);
            Assert.Equal(HttpStatusCode.OK, response.HttpStatusCode);
            Assert.Equal(CameraClock, response.UtcDateTime.ToUniversalTime());
            Assert.Equal(TimeSpan.FromHours(1), response.LocalDateTime.Offset);
            Assert.Equal(camera.PosixTimeZone, response.PosixTimeZone);
            Assert.Equal("Europe/Stockholm", response.IanaTimeZone);
        }

        [Fact]
        public async Task WrongPasswordIsRefusedAndAChangedPasswordIsUsed()
        {
            var timeApi = container.Resolve<ITimeApiService>();

            var refused = await timeApi.GetDateTimeInfoAsync(Camera("wrong"), CancellationToken.None);
            var accepted = await timeApi.GetDateTimeInfoAsync(Camera("pass"), CancellationToken.None);

            Assert.False(refused.IsValid);
            Assert.Equal(HttpStatusCode.Unauthorized, refused.HttpStatusCode);
            Assert.True(accepted.IsValid);
        }

        [Fact]
        public async Task AnErrorAnswerIsInvalid()
        {
            var timeApi = container.Resolve<ITimeApiService>();

            var response = await timeApi.SetPosixTimeZoneAsync(Camera("pass"), "UTC0", false, CancellationToken.None);

            Assert.True(response.IsSuccessfulHttpCode);
            Assert.False(response.IsValid);
        }

        [Fact]
        public async Task AnUnreachableDeviceGivesNotAcceptable()
        {
            var communicator = container.Resolve<IDeviceCommunicator>();
            var port = camera.HttpPort;
            camera.Dispose();

            var response = await communicator.GetAsync(
                new DeviceConnectInfo("127.0.0.1", port, Protocol.Http, "root", "pass", PasswordEncryption.Digest), "/", CancellationToken.None);

            Assert.Equal(HttpStatusCode.NotAcceptable, response.HttpResponseMessage.StatusCode);
            Assert.Null(response.Body);
        }
    }
}
