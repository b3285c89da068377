using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using AcsExternalApi;
using Lpr.Plugin;
using Lpr.Plugin.Configuration;
using Lpr.Plugin.DeviceEvents;
using Lpr.Plugin.ExternalData;
using Lpr.Plugin.LicensePlateEvents;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;
using Xunit;

namespace Lpr.Plugin.Tests
{
    public class LprPluginTests
    {
        [Fact]
        public async Task Plugin_posts_a_lost_plate_to_the_server_with_its_last_update_time()
        {
            var apiKey = Guid.NewGuid();
            var port = FreePort();
            var certificatePath = Path.Combine(Path.GetTempPath(), $"acs-{port}.cer");
            await using var server = new AcsExternalApiServer(apiKey.ToString()) { Output = _ => { } };
            var updateTime = new DateTime(2026, 1, 2, 10, 2, 0, DateTimeKind.Utc);
            server.AddEvent("LicensePlateEvent", new { DeviceId = "cam1", LicensePlateText = "ABC123", OccurenceTime = updateTime, State = "update", CarId = "7" });
            server.AddEvent("LicensePlateEvent", new { DeviceId = "cam1", LicensePlateText = "ABC123", OccurenceTime = updateTime.AddMinutes(3), State = "lost", CarId = "7" });
            await server.StartAsync(port, certificatePath);

            // What GetACSServerConfiguration reads from the registry (Windows only), given as the registry would.
            var configuration = new Configuration.Configuration
            {
                ExternalApiKey = apiKey,
                ExternalApiPublicCertificatePath = certificatePath,
                PortNumberBase = port,
                LongPollingTimeOut = "500",
            };
            // Main's first steps: log4net set up and its config file path kept for CreateHostBuilder.
            var loggingConfiguration = new LoggingConfiguration();
            loggingConfiguration.Configure();
            var program = typeof(LprPlugin).Assembly.GetType("Lpr.Plugin.Program");
            program.GetField("log4netConfigFilePath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, loggingConfiguration.ConfigFilePath);
            var createHostBuilder = program.GetMethod("CreateHostBuilder");
            var builder = (IHostBuilder)createHostBuilder.Invoke(null, new object[] { new string[0] });
            using var host = builder.ConfigureServices(s => s.AddSingleton(configuration)).Build();

            await host.StartAsync();
            for (var i = 0; i < 100 && server.ExternalData.Count == 0; i++)
            {
                await Task.Delay(100);
            }
            await host.StopAsync();

            var posted = Assert.Single(server.ExternalData);
            var request = JsonConvert.DeserializeObject<AddExternalDataRequest>(posted).ExternalDataRequest;
            Assert.Equal("ABC123", request.Data.LicensePlate);
            Assert.Equal("cam1", request.Source);
            Assert.Equal("LicensePlate", request.ExternalDataType);
            Assert.Equal(updateTime, request.OccurrenceTime.ToUniversalTime());
        }

        [Theory]
        [InlineData(null, 55756)]
        [InlineData(40000, 40004)]
        public void Server_port_is_the_registry_base_plus_four(int? registryBase, int expected)
        {
            var service = new ConfigurationService(new FakeRegistry { PortNumberBase = registryBase });

            Assert.Equal(expected, service.GetACSServerConfiguration().PortNumberBase);
        }

        [Fact]
        public void Server_configuration_needs_a_non_empty_key_a_certificate_path_and_an_address()
        {
            var service = new ConfigurationService(new FakeRegistry());
            var complete = new Configuration.Configuration { ExternalApiKey = Guid.NewGuid(), ExternalApiPublicCertificatePath = "c.cer", ExternalIPAddress = "127.0.0.1" };

            Assert.True(service.ValidateServerConfiguration(complete));
            complete.ExternalApiKey = Guid.Empty;
            Assert.False(service.ValidateServerConfiguration(complete));
            Assert.False(service.ValidateServerConfiguration(new Configuration.Configuration { ExternalApiKey = Guid.NewGuid(), ExternalApiPublicCertificatePath = "c.cer" }));
        }

        [Fact]
        public void Server_addresses_are_the_certificate_ip_addresses_then_loopback()
        {
            using var rsa = RSA.Create(2048);
            var request = new CertificateRequest("CN=server", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var san = new SubjectAlternativeNameBuilder();
            san.AddIpAddress(IPAddress.Parse("10.1.2.3"));
            request.CertificateExtensions.Add(san.Build());
            using var certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
            var service = new CertificateService(new Configuration.Configuration(), NullLogger<CertificateService>.Instance);

            Assert.Equal(new[] { "10.1.2.3", "127.0.0.1" }, service.GetIPAddressesFromCertificate(certificate));
            Assert.Empty(service.GetIPAddressesFromCertificate(null));
        }

        [Fact]
        public void Missing_or_expired_certificate_is_refused()
        {
            var configuration = new Configuration.Configuration { ExternalApiPublicCertificatePath = Path.Combine(Path.GetTempPath(), "missing.cer") };
            Assert.False(new CertificateService(configuration, NullLogger<CertificateService>.Instance).TryGetCertificate());

            using var rsa = RSA.Create(2048);
            var request = new CertificateRequest("CN=server", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            using var expired = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-10), DateTimeOffset.Now.AddDays(-1));
            configuration.ExternalApiPublicCertificatePath = Path.Combine(Path.GetTempPath(), $"expired-{Guid.NewGuid()}.cer");
            File.WriteAllBytes(configuration.ExternalApiPublicCertificatePath, expired.Export(X509ContentType.Cert));
            Assert.False(new CertificateService(configuration, NullLogger<CertificateService>.Instance).TryGetCertificate());
            Assert.Null(configuration.ServerCertificate);
        }

        [Fact]
        public async Task Only_lost_cars_are_reported_and_a_lost_car_takes_the_update_time_cached_from_an_earlier_batch()
        {
            var externalData = new FakeExternalData();
            var configuration = new Configuration.Configuration { ExternalDataSources = new ExternalDataSources { ExternalDataSourceList = new[] { new ExternalDataSource { Key = "cam1" } } } };
            var service = new LicensePlateEventService(externalData, configuration, NullLogger<LicensePlateEventService>.Instance, null);
            var seen = DateTime.UtcNow.AddMinutes(-2);

            await service.SendLicensePlateDataAsync(new[] { Plate("update", "1", "AAA111", seen), Plate("update", "2", "BBB222", seen) }, CancellationToken.None);
            Assert.Empty(externalData.Posted);

            await service.SendLicensePlateDataAsync(new[] { Plate("lost", "1", "AAA111", DateTime.UtcNow) }, CancellationToken.None);

            var posted = Assert.Single(externalData.Posted);
            Assert.Equal("AAA111", posted.LicensePlateText);
            Assert.Equal(seen, posted.OccurenceTime);
            Assert.Empty(externalData.AddedSources);
        }

        [Fact]
        public async Task A_lost_car_from_an_unknown_device_first_registers_the_device_as_a_data_source()
        {
            var externalData = new FakeExternalData();
            var service = new LicensePlateEventService(externalData, new Configuration.Configuration(), NullLogger<LicensePlateEventService>.Instance, null);

            await service.SendLicensePlateDataAsync(new[] { Plate("lost", "3", "CCC333", DateTime.UtcNow, "cam9") }, CancellationToken.None);

            Assert.Equal(new[] { "cam9" }, externalData.AddedSources);
            Assert.Single(externalData.Posted);
        }

        [Fact]
        public async Task A_poll_that_throws_is_not_retried_at_once_and_the_session_is_dropped()
        {
            var configuration = new Configuration.Configuration();
            var events = new ThrowingPollDeviceEvents(configuration);
            var plugin = new LprPlugin(configuration, new AcceptingServices(), NullLogger<LprPlugin>.Instance, new AcceptingServices(), events, new FakeExternalData(), new AcceptingServices());

            await plugin.StartAsync(CancellationToken.None);
            await Task.Delay(500);
            await plugin.StopAsync(CancellationToken.None);

            Assert.Equal(1, events.Polls);
            Assert.Equal(Guid.Empty, configuration.SessionId);
        }

        private static DeviceEvent Plate(string state, string carId, string text, DateTime time, string deviceId = "cam1") =>
            new DeviceEvent
            {
                EventName = "LicensePlateEvent",
                EventJsonData = JsonConvert.SerializeObject(new LicensePlateData { DeviceId = deviceId, LicensePlateText = text, OccurenceTime = time, State = state, CarId = carId }),
            };

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private sealed class FakeRegistry : IRegistryService
        {
            public int? PortNumberBase { get; set; }
            public Guid? GetRegistryGuid(string keyName) => null;
            public int? GetRegistryInt(string keyName) => keyName == "PortNumberBase" ? PortNumberBase : null;
            public string GetRegistryString(string keyName) => string.Empty;
        }

        private sealed class ThrowingPollDeviceEvents : IDeviceEventService
        {
            private readonly Configuration.Configuration configuration;
            public ThrowingPollDeviceEvents(Configuration.Configuration configuration) => this.configuration = configuration;
            public int Polls { get; private set; }

            public Task<bool> GetDeviceEventsSessionIdAsync(CancellationToken ct)
            {
                configuration.SessionId = Guid.NewGuid();
                return Task.FromResult(true);
            }

            public async Task GetLongPollingDeviceEventsAsync(CancellationToken ct)
            {
                await Task.Yield();
                Polls++;
                throw new InvalidOperationException("poll failed");
            }
        }

        private sealed class AcceptingServices : IConfigurationService, ICertificateService, ILicensePlateEventService
        {
            public Configuration.Configuration GetACSServerConfiguration() => new Configuration.Configuration();
            public bool ValidateServerConfiguration(Configuration.Configuration configuration) => true;
            public bool ProxyEnvironmentVariablesIsSet() => false;
            public bool TryGetCertificate() => true;
            public bool ValidateCertificate(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors) => true;
            public List<string> GetIPAddressesFromCertificate(X509Certificate2 certificate) => new List<string> { "127.0.0.1" };
            public Task SendLicensePlateDataAsync(IEnumerable<DeviceEvent> licensePlateData, CancellationToken ct) => Task.CompletedTask;
            public Task<bool> SubscribeToLicensePlateEventsAsync(IEnumerable<DeviceEvent> deviceChangeEvents, CancellationToken ct) => Task.FromResult(true);
        }

        private sealed class FakeExternalData : IExternalDataService
        {
            public List<LicensePlateData> Posted { get; } = new List<LicensePlateData>();
            public List<string> AddedSources { get; } = new List<string>();

            public Task AddExternalDataAsync(LicensePlateData licensePlateData, CancellationToken ct)
            {
                Posted.Add(licensePlateData);
                return Task.CompletedTask;
            }

            public Task<bool> AddExternalDataSourceAsync(string deviceId, CancellationToken ct)
            {
                AddedSources.Add(deviceId);
                return Task.FromResult(true);
            }

            public Task<bool> GetAndCacheExternalDataSourceListAsync(CancellationToken ct) => Task.FromResult(true);

            public string GetDeviceIdNumber(string deviceId, char delimiter, int indexOfArrayToReturn) => deviceId;
        }
    }
}
