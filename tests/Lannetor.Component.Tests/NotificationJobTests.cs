using System.Net;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Lannetor.Component.Config;
using Lannetor.Component.Config.ServiceRegistrations;
using Lannetor.Component.Core.Settings.Dto;
using Lannetor.Component.Core.Settings.Services;
using Lannetor.Component.Telemetry;
using Lannetor.Component.Telemetry.Aggregation;
using Lannetor.Component.WebSockets.Consumers;
using Lannetor.Component.WebSockets.Consumers.Dto;
using MassTransit.Testing;
using MassTransit;
using Microsoft.Extensions.DependencyInjection;
using NotificationWebSocket;
using NotificationWebSocket.Dto;
using Xunit;

namespace Lannetor.Component.Tests;

public class NotificationJobTests
{
    // 800 target ids make the STOMP frame well over the 4096-byte receive buffer.
    [Theory]
    [InlineData(1)]
    [InlineData(800)]
    public async Task VolumeControllerNotification_FromTheAudioServer_IsPublishedOnTheBus(int targetCount)
    {
        using var certificate = CreateCertificate();
        var pfx = Path.Combine(Path.GetTempPath(), $"audio-stub-{Guid.NewGuid():N}.pfx");
        await File.WriteAllBytesAsync(pfx, certificate.Export(X509ContentType.Pfx, ""));
        var port = FreePort();
        await using var audioServer = AudioServer.AudioServerStub.Build(port, pfx, "admin", "secret");
        await audioServer.StartAsync();

        var services = new ServiceCollection();
        services.AddLogging();
        services.AddSingleton<ITelemetryAggregationService, TelemetryAggregationService>();
        services.AddSingleton<ITelemetryService, TelemetryService>();
        services.AddSingleton<ISettingsService>(new FixedSettings(new AamSettingsDto { Url = $"https://127.0.0.1:{port}", Username = "admin", Password = "secret", CertificateThumbprint = certificate.Thumbprint }));
        services.AddScoped<CertificateService>();
        services.ConfigureNotificationWebSocket();
        services.AddMassTransitTestHarness(bus =>
        {
            bus.AddConsumer<NotificationWebsocketConsumer>();
            bus.SetTestTimeouts(testInactivityTimeout: TimeSpan.FromSeconds(10));
        });
        await using var provider = services.BuildServiceProvider(true);
        var harness = provider.GetRequiredService<ITestHarness>();
        await harness.Start();
        var webSocketService = provider.GetRequiredService<INotificationWebSocketService>();

        await webSocketService.StartAsync(new NotificationWebSocketConfigurationDto { WebSocketUri = new Uri($"https://127.0.0.1:{port}"), CertificateValidationEnabled = false }, CancellationToken.None);
        using var http = new HttpClient(new HttpClientHandler { ServerCertificateCustomValidationCallback = (_, _, _, _) => true });
        var targets = Enumerable.Range(1, targetCount).Select(i => $"zon_{i}").ToArray();
        var notification = new
        {
            action = "updated",
            data = new { id = "vc_1", niceName = "Hall", allowMute = true, volumeOffset = -3.5, muted = false, targets, contentClasses = Array.Empty<object>(), maxPositiveVolumeOffset = 6, maxNegativeVolumeOffset = -30 },
        };
        var sent = 0;
        for (var i = 0; i < 50 && sent == 0; i++)
        {
            var reply = await http.PostAsJsonAsync($"https://127.0.0.1:{port}/stub/notify/volumecontrollers", notification);
            sent = (await reply.Content.ReadFromJsonAsync<SentReply>())!.Sent;
            if (sent == 0) await Task.Delay(100);
        }

        Assert.Equal(1, sent);
        Assert.True(await harness.Published.Any<UpdatedVolumeControllersMessage>());
        var published = harness.Published.Select<UpdatedVolumeControllersMessage>().Single().Context.Message;
        Assert.Equal("vc_1", Assert.Single(published.VolumeControllers).Id);
        Assert.Equal(-3.5, published.VolumeControllers[0].VolumeOffset);
        Assert.Equal(targets, published.VolumeControllers[0].Targets);
        await webSocketService.StopAsync(CancellationToken.None);
    }

    [Fact]
    public async Task VolumeOffset_ThroughTheComponentsClient_IsKeptByTheAudioServer_AndBeyondTheLimitsAnswersTheAllowedInterval()
    {
        using var certificate = CreateCertificate();
        var pfx = Path.Combine(Path.GetTempPath(), $"audio-stub-{Guid.NewGuid():N}.pfx");
        await File.WriteAllBytesAsync(pfx, certificate.Export(X509ContentType.Pfx, ""));
        var port = FreePort();
        await using var audioServer = AudioServer.AudioServerStub.Build(port, pfx, "admin", "secret");
        await audioServer.StartAsync();
        using var http = new HttpClient(new HttpClientHandler { ServerCertificateCustomValidationCallback = (_, _, _, _) => true });
        var controller = new { id = "vc_1", niceName = "Hall", allowMute = true, volumeOffset = 0.0, muted = false, targets = new[] { "zon_2" }, contentClasses = Array.Empty<object>(), maxPositiveVolumeOffset = 6, maxNegativeVolumeOffset = -30 };
        (await http.PostAsJsonAsync($"https://127.0.0.1:{port}/stub/volumeControllers", controller)).EnsureSuccessStatusCode();

        var services = new ServiceCollection();
        services.AddLogging();
        services.AddSingleton<ITelemetryAggregationService, TelemetryAggregationService>();
        services.AddSingleton<ITelemetryService, TelemetryService>();
        services.AddSingleton<ISettingsService>(new FixedSettings(new AamSettingsDto { Url = $"https://127.0.0.1:{port}", Username = "admin", Password = "secret", CertificateThumbprint = certificate.Thumbprint }));
        services.AddScoped<CertificateService>();
        services.ConfigureHttpClients();
        await using var provider = services.BuildServiceProvider(true);
        await using var scope = provider.CreateAsyncScope();
        var client = scope.ServiceProvider.GetRequiredService<Lannetor.Component.Core.VolumeControllers.Client.IVolumeControllerClient>();

        var applied = await client.SetVolumeControllerOffsetAsync("vc_1", new() { VolumeOffset = "2.5" }, CancellationToken.None);
        var refused = await client.SetVolumeControllerOffsetAsync("vc_1", new() { VolumeOffset = "4" }, CancellationToken.None);

        Assert.True(applied.Success);
        Assert.False(refused.Success);
        Assert.Equal(("6", "-30"), (refused.MaxValue, refused.MinValue));
        Assert.Equal(2.5, Assert.Single(await client.GetVolumeControllersAsync(CancellationToken.None)).VolumeOffset);
    }

    private static X509Certificate2 CreateCertificate()
    {
        using var key = RSA.Create(2048);
        var request = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var san = new SubjectAlternativeNameBuilder();
        san.AddIpAddress(IPAddress.Loopback);
        request.CertificateExtensions.Add(san.Build());
        using var certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1));
        return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx, ""), "");
    }

    private static int FreePort()
    {
        using var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    private sealed record SentReply(int Sent);

    private sealed class FixedSettings(AamSettingsDto settings) : ISettingsService
    {
        public bool TryGetAamSettings(out AamSettingsDto? aamSettings)
        {
            aamSettings = settings;
            return true;
        }

        public Task<AamSettingsDto?> AddAamSettingsAsync(AamSettingsDto aamSettings, string userToken, CancellationToken ct) => throw new NotSupportedException();
        public Task<bool> RemoveAamSettingsAsync() => throw new NotSupportedException();
        public NonSensitiveAamSettingsDto GetNonSensitiveSettings() => throw new NotSupportedException();
    }
}
