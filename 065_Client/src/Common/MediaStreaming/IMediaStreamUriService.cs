/*
 * Builds media URIs: live view for a camera at a requested quality with audio and overlay flags,
 * playback and export from a playback request, analytics over a time range, and audio transmit to
 * a device. The three methods not taking a request each need a server id and a session record.
 */
using System;
using Telvonex.ClientCommunication.Servers;

using Client.Common.Cameras.Data;

namespace Client.Common.MediaStreaming
{
    public interface IMediaStreamUriService
    {
        Uri GetSourceFilterLiveViewUri(ServerId serverId,
                                       int cameraId,
                                       RequestedQualityLevel qualityLevel,
                                       bool useAudioIfAvailable,
                                       bool showOverlays,
                                       MediaServerSessionRecord mediaServerSessionRecord);

        Uri GetSourceFilterPlaybackUri(PlaybackRequest request);

        Uri GetExportPlaybackUri(PlaybackRequest request);

        Uri GetHttpVideoAnalyticsUri(ServerId serverId, DateTime start, DateTime end, MediaServerSessionRecord mediaServerSessionRecord);

        Uri GetHttpAudioTransmitUri(ServerId serverId, WindowsClientApi.Common.IdDto deviceId, MediaServerSessionRecord mediaServerSessionRecord);
    }
}
