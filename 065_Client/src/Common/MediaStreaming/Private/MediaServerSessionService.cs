using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CA.Core.Security.Cryptography;
using WindowsClientApi.Video.Media;

namespace Client.Common.MediaStreaming.Private;

/// <summary>
/// Holds one media server session per connected server: asked for (IMediaClientSessionFacade) when the server
/// connects, dropped when it disconnects or is removed. ServerStatusChanged tells which servers' media is available.
/// </summary>
[SingleInstance]
internal class MediaServerSessionService : IMediaServerSessionService
{
    private readonly IMediaClientSessionFacade mediaClientSessionFacade;
    private readonly ConcurrentDictionary<ServerId, MediaServerSessionRecord> sessions = new ConcurrentDictionary<ServerId, MediaServerSessionRecord>();

    public MediaServerSessionService(IServerInformationService serverInformationService, IMediaClientSessionFacade mediaClientSessionFacade)
    {
        this.mediaClientSessionFacade = mediaClientSessionFacade;
        serverInformationService.ServerConnectionStateChanged += OnServerConnectionStateChanged;
        serverInformationService.ServerRemoved += OnServerRemoved;

        // Servers that connected before this service was first asked for get their session now.
        foreach (var server in serverInformationService.GetAllConnectionStates().Where(s => s.Value == ServerConnectionState.Connected))
        {
            _ = ProvideSessionAsync(server.Key);
        }
    }

    public event EventHandler<MediaServerSessionEventArgs> ServerStatusChanged;

    public bool TryGetMediaServerSessionRecord(ServerId serverId, out MediaServerSessionRecord mediaServerSessionRecord)
    {
        return sessions.TryGetValue(serverId, out mediaServerSessionRecord);
    }

    private void OnServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
    {
        if (e.NewConnectionState == ServerConnectionState.Connected)
        {
            _ = ProvideSessionAsync(e.ServerId);
        }
        else
        {
            RemoveSession(e.ServerId);
        }
    }

    private void OnServerRemoved(object sender, ServersChangedEventArgs e)
    {
        foreach (var serverId in e.ServerIds)
        {
            RemoveSession(serverId);
        }
    }

    private async Task ProvideSessionAsync(ServerId serverId)
    {
        try
        {
            var session = await mediaClientSessionFacade.ProvideMediaServerSessionAsync(serverId, CancellationToken.None).ConfigureAwait(false);
            var key = session.EncryptionKey == null ? null : new EncryptionKey(session.EncryptionKey.Key, session.EncryptionKey.Nonce);
            sessions[serverId] = new MediaServerSessionRecord(session.SessionId, key);
            ServerStatusChanged?.Invoke(this, new MediaServerSessionEventArgs(serverId, true));
        }
        catch (Exception ex)
        {
            Log.Warn("No media server session from {0}: {1}", serverId, ex.Message);
        }
    }

    private void RemoveSession(ServerId serverId)
    {
        if (sessions.TryRemove(serverId, out _))
        {
            ServerStatusChanged?.Invoke(this, new MediaServerSessionEventArgs(serverId, false));
        }
    }
}
