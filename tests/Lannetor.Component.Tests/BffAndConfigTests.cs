using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using Lannetor.Component.BFF.Aam.Announcements.Controllers;
using Lannetor.Component.BFF.Aam.Announcements.Models;
using Lannetor.Component.BFF.Aam.Announcements.Services;
using Lannetor.Component.BFF.Aam.Settings.Services;
using Lannetor.Component.BFF.Aam.Shortcut.Controllers;
using Lannetor.Component.BFF.Aam.Shortcut.Services;
using Lannetor.Component.BFF.Logging.Controllers;
using Lannetor.Component.BFF.Logging.Models;
using Lannetor.Component.BFF.Shared.Services;
using Lannetor.Component.BFF.WS;
using Lannetor.Component.BFF.WS.Dto;
using Lannetor.Component.Clients.Aam;
using Lannetor.Component.Config.Extensions.DependencyInjection;
using Lannetor.Component.Config.Extensions.Http;
using Lannetor.Component.Config.ServiceRegistrations;
using Lannetor.Component.Core.AcsLogging.AuditLogging;
using Lannetor.Component.Core.AcsLogging.AuditLogging.Services;
using Lannetor.Component.Core.AudioFiles.Dto;
using Lannetor.Component.Core.AudioSessions.Dto;
using Lannetor.Component.Core.AudioSessions.Dto.AudioSessions;
using Lannetor.Component.Core.AudioSessions.Services;
using Lannetor.Component.Core.Settings.Dto;
using Lannetor.Component.Core.Settings.Services;
using Lannetor.Component.Core.Shortcuts.Entities;
using Lannetor.Component.Core.Shortcuts.Services;
using Lannetor.Component.Shared.FeatureFlag;
using Lannetor.Component.Telemetry;
using Lannetor.Component.Telemetry.Aggregation;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace Lannetor.Component.Tests;

/// <summary>
/// The BFF controllers, the settings socket and the digest client factory.
/// </summary>
public class BffAndConfigTests
{
    private static readonly TelemetryService Telemetry = new(NullLogger<TelemetryService>.Instance, new TelemetryAggregationService());

    private static IStringLocalizer Localizer()
    {
        var services = new ServiceCollection().AddLogging();
        services.ConfigureLocalization();
        return services.BuildServiceProvider().GetRequiredService<IStringLocalizer>();
    }

    [Fact]
    public async Task PlayAnnouncement_AuditLogFailsAfterPlaybackStarted_StillReturnsTheSessionId()
    {
        var controller = new AnnouncementsController(new PlayingAnnouncements(), Localizer(),
            NullLogger<AnnouncementsController>.Instance, Telemetry, new UnreachableAuditLog(), new FakeTargetService([]))
        {
            ControllerContext = new ControllerContext { HttpContext = new DefaultHttpContext() }
        };

        var result = await controller.PlayAnnouncementsAsync(
            new PlayAnnouncementsModel { FileIds = ["aud_1"], Targets = ["dev_1"] }, CancellationToken.None);

        var ok = Assert.IsType<OkObjectResult>(result);
        Assert.Equal("ses_1", Assert.IsType<AnnouncementSessionModel>(ok.Value).SessionId);
    }

    [Fact]
    public async Task TwoWayPaging_RequestAborted_StillDeletesTheSession()
    {
        var sessions = new AbortedDuplexSessions();
        var paging = new PagingService(sessions, NullLogger<PagingService>.Instance, Telemetry);

        await Assert.ThrowsAsync<TaskCanceledException>(() =>
            paging.SendReceiveAudioStreamAsync("ses_1", null!, false, CancellationToken.None));

        Assert.Equal(["ses_1"], sessions.Deleted);
    }

    [Fact]
    public void FrontEndLog_MessageWithBraces_IsLoggedAsWrittenWithItsLabel()
    {
        var logger = new CapturingLogger<LoggingController>();
        var controller = new LoggingController(Localizer(), logger);

        var result = controller.AddLog(new LogRequestModel { LogLevel = LogLevel.Error, LogMessage = "Unexpected reply {\"code\": 7}" });

        Assert.IsType<OkResult>(result);
        Assert.Equal("Front end error: Unexpected reply {\"code\": 7}", Assert.Single(logger.Messages));
    }

    [Fact]
    public void RemoveShortcut_IdOfAnotherUsersShortcut_IsRefusedAndTheShortcutStays()
    {
        var shortcuts = new StoredShortcuts("token-alice", "sho_alice", "token-bob", "sho_bob");
        var flags = new FeatureFlagManager();
        flags.AddOrUpdateFeatureFlag(FeatureFlags.SHORTCUTS, true);
        var controller = new ShortcutsController(
            new BffShortcutService(shortcuts, null!, null!, null!, Telemetry, NullLogger<BffShortcutService>.Instance),
            Telemetry, flags, Localizer(), NullLogger<ShortcutsController>.Instance)
        {
            ControllerContext = new ControllerContext { HttpContext = new DefaultHttpContext() }
        };
        controller.Request.Headers["User-Token"] = "token-alice";

        Assert.Equal(400, Assert.IsType<ObjectResult>(controller.RemoveShortcut("sho_bob")).StatusCode);
        Assert.IsType<NoContentResult>(controller.RemoveShortcut("sho_alice"));
        Assert.Equal(["sho_bob"], shortcuts.Ids);
    }

    [Fact]
    public async Task SettingsSocket_ClientSendsTextThenCloses_HandlerEndsOnTheClose()
    {
        var (server, client) = await ConnectedSocketsAsync();
        var subscriber = new RecordingSubscriber();
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10));

        var handling = new SettingsNotificationService(subscriber, NullLogger<SettingsNotificationService>.Instance)
            .HandleWebSocketAsync(server, timeout.Token);
        await client.SendAsync(Encoding.UTF8.GetBytes("ping"), WebSocketMessageType.Text, true, CancellationToken.None);
        await client.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
        await handling;

        // Ended by the client's close frame, not by the timeout.
        Assert.False(timeout.IsCancellationRequested);
        Assert.Equal(WebSocketState.CloseReceived, server.State);
        Assert.True(subscriber.Unsubscribed);
    }

    [Fact]
    public async Task DigestClientFactory_DisposedClientAndChangedSettings_LaterClientsWorkWithFreshHandlers()
    {
        var settings = new SwitchableSettings { Settings = new AamSettingsDto { Url = "https://aam-one", Username = "api", Password = "first" } };
        var handlerBuilds = new Dictionary<string, int>();
        var services = new ServiceCollection().AddLogging();
        services.AddScoped<ISettingsService>(_ => settings);
        services.AddDigestHttpClient<IAamClient, AamClient>();
        foreach (var name in new[] { "first", "second" })
        {
            services.Configure<HttpClientFactoryOptions>(name, options =>
                options.HttpMessageHandlerBuilderActions.Add(_ => handlerBuilds[name] = handlerBuilds.GetValueOrDefault(name) + 1));
        }
        var factory = services.BuildServiceProvider().GetRequiredService<IDigestHttpClientFactory>();
        using var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var url = $"http://{IPAddress.Loopback}:{((IPEndPoint)listener.LocalEndpoint).Port}/";
        var answering = AnswerOkAsync(listener);

        // A client disposed by its caller leaves the name's shared handler usable.
        factory.CreateClient("first").Dispose();
        using (var again = factory.CreateClient("first"))
        {
            Assert.Equal(HttpStatusCode.OK, (await again.GetAsync(url)).StatusCode);
        }

        // After a settings change every name gets a handler built with the new settings.
        factory.CreateClient("second").Dispose();
        settings.Settings = new AamSettingsDto { Url = "https://aam-one", Username = "api", Password = "second" };
        factory.CreateClient("first").Dispose();
        factory.CreateClient("second").Dispose();

        Assert.Equal(2, handlerBuilds["first"]);
        Assert.Equal(2, handlerBuilds["second"]);
        listener.Stop();
        await answering;
    }

    private static async Task AnswerOkAsync(TcpListener listener)
    {
        try
        {
            using var connection = await listener.AcceptTcpClientAsync();
            var stream = connection.GetStream();
            var request = new byte[4096];
            _ = await stream.ReadAsync(request);
            await stream.WriteAsync("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"u8.ToArray());
        }
        catch (Exception e) when (e is SocketException or ObjectDisposedException)
        {
            // No request arrived before the listener stopped.
        }
    }

    private static async Task<(WebSocket Server, WebSocket Client)> ConnectedSocketsAsync()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var tcpClient = new TcpClient();
        var accepting = listener.AcceptTcpClientAsync();
        await tcpClient.ConnectAsync(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
        var tcpServer = await accepting;
        listener.Stop();
        return (WebSocket.CreateFromStream(tcpServer.GetStream(), new WebSocketCreationOptions { IsServer = true }),
                WebSocket.CreateFromStream(tcpClient.GetStream(), new WebSocketCreationOptions { IsServer = false }));
    }

    private sealed class PlayingAnnouncements : IAnnouncementsService
    {
        public Task<string> PlayAnnouncementsAsync(PlayAnnouncementsModel announcement, CancellationToken ct) => Task.FromResult("ses_1");

        public bool TryGetAudioFilesAsync(List<string> announcementIds, out List<AudioFileDto> files)
        {
            files = [];
            return false;
        }

        public List<AudioFileDto> GetAnnouncements() => throw new NotSupportedException();
        public List<AnnouncementFolderModel> GetAnnouncementFolders() => throw new NotSupportedException();
        public Task<string> StopAnnouncementAsync(string sessionId, CancellationToken ct) => throw new NotSupportedException();
        public List<string> GetTargetIds(string audioSessionId) => throw new NotSupportedException();
    }

    /// <summary>
    /// Two-way streaming ends as an aborted request does; deleted session ids are recorded.
    /// </summary>
    private sealed class AbortedDuplexSessions : IAudioSessionsService
    {
        public List<string> Deleted { get; } = [];

        public Task SendReceiveAudioAsync(string sessionId, WebSocket socket, bool isStreamingProfiles, CancellationToken ct) => throw new TaskCanceledException();

        public Task<string> DeleteSessionAsync(string sessionId, CancellationToken ct, bool isOneShotAudioSession = false)
        {
            Deleted.Add(sessionId);
            return Task.FromResult(sessionId);
        }

        public Task InitializeAsync(CancellationToken ct) => throw new NotSupportedException();
        public AudioSessionDto GetAudioSession(string audioSessionId) => throw new NotSupportedException();
        public List<AudioSessionDto> GetAllAudioSessions() => throw new NotSupportedException();
        public bool AddSession(AudioSessionDto audioSession) => throw new NotSupportedException();
        public bool UpdateSession(AudioSessionDto audioSession) => throw new NotSupportedException();
        public bool RemoveSession(AudioSessionDto audioSession) => throw new NotSupportedException();
        public Task<List<string>> GetAudioSessionsByCustomActionIdAsync(string customActionId) => throw new NotSupportedException();
        public Task<HttpAudioSessionDto> PlayAudioFilesAsync(List<string> audioFileIds, List<string> targetIds, string priority, int repeat, CancellationToken ct) => throw new NotSupportedException();
        public Task<string> CreateSessionAsync(string prio, List<string> targets, CancellationToken ct, string? duplexDevice = null, CodecDto? codec = null) => throw new NotSupportedException();
        public Task SendAudioAsync(string sessionId, WebSocket socket, bool isStreamingProfiles, CancellationToken ct) => throw new NotSupportedException();
        public Task ReceiveAudioAsync(string sessionId, WebSocket socket, bool isStreamingProfiles, CancellationToken ct) => throw new NotSupportedException();
        public List<string> GetTargetIds(string audioSessionId) => throw new NotSupportedException();
    }

    /// <summary>
    /// One speak shortcut per (user token, shortcut id) pair, owned by the user id the controller derives from the token.
    /// </summary>
    private sealed class StoredShortcuts : IShortcutService
    {
        private readonly List<BaseShortcut> shortcuts = [];

        public StoredShortcuts(params string[] tokensAndIds)
        {
            for (var i = 0; i < tokensAndIds.Length; i += 2)
            {
                var userId = Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(Encoding.UTF8.GetBytes(tokensAndIds[i])));
                shortcuts.Add(new SpeakShortcut { Id = tokensAndIds[i + 1], NiceName = tokensAndIds[i + 1], UserId = userId, TargetIds = [] });
            }
        }

        public List<string> Ids => shortcuts.Select(shortcut => shortcut.Id).ToList();

        public List<BaseShortcut> SyncAndGetShortcuts() => shortcuts.ToList();
        public bool RemoveShortcut(string shortcutId) => shortcuts.RemoveAll(shortcut => shortcut.Id == shortcutId) == 1;
        public bool AddShortcut(BaseShortcut shortcut) => throw new NotSupportedException();
    }

    /// <summary>
    /// ACS does not take the audit entry, as AuditLoggingService reports it.
    /// </summary>
    private sealed class UnreachableAuditLog : IAuditLoggingService
    {
        public Task<bool> SendAuditLogAsync(string userToken, string resourceKey, string? telemetryMessage = null, object[]? parameters = null, CancellationToken ct = default)
            => throw new AuditLogException("Could not send audit log to ACS");
    }

    private sealed class CapturingLogger<T> : ILogger<T>
    {
        public List<string> Messages { get; } = [];

        public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;
        public bool IsEnabled(LogLevel logLevel) => true;

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
            => Messages.Add(formatter(state, exception));
    }

    private sealed class RecordingSubscriber : IWebSocketSubscriber
    {
        public bool Unsubscribed { get; private set; }

        public Task<string> SubscribeAsync(WebSocket socket, IList<WebSocketTopic> topics) => Task.FromResult("sub_1");

        public Task UnsubscribeAsync(string subscriptionId)
        {
            Unsubscribed = true;
            return Task.CompletedTask;
        }

        public WebSocketSubscriptionTopicsDto GetActiveSubscriptionTopics() => throw new NotSupportedException();
    }

    private sealed class SwitchableSettings : ISettingsService
    {
        public required AamSettingsDto Settings { get; set; }

        public bool TryGetAamSettings(out AamSettingsDto? aamSettings)
        {
            aamSettings = Settings;
            return true;
        }

        public Task<AamSettingsDto?> AddAamSettingsAsync(AamSettingsDto aamSettings, string userToken, CancellationToken ct) => throw new NotSupportedException();
        public Task<bool> RemoveAamSettingsAsync() => throw new NotSupportedException();
        public NonSensitiveAamSettingsDto GetNonSensitiveSettings() => throw new NotSupportedException();
    }
}
