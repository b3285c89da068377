/*
 * Announces media server status changes and looks up a server's session record with the try
 * pattern.
 */
using System;
using Telvonex.ClientCommunication.Servers;

namespace Client.Common.MediaStreaming;

public interface IMediaServerSessionService
{
    event EventHandler<MediaServerSessionEventArgs> ServerStatusChanged;

    bool TryGetMediaServerSessionRecord(ServerId serverId, out MediaServerSessionRecord mediaServerSessionRecord);
}
