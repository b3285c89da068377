namespace Client.Common.MediaStreaming.Private
{
    using System;
    using System.Globalization;

    using Telvonex.ClientCommunication.Servers;

    using WindowsClientApi.Common;

    /// <summary>
    /// Builds the stream addresses on the server's streaming port, with the parameters the server's media streaming
    /// reads (mode, session, camera, quality, audio, prerolling, start/end as "yyyy-MM-dd-HHmmss-fffffffZ" in UTC).
    /// The source filter connects over TCP, the client's own readers over HTTP.
    /// </summary>
    public class MediaStreamUriService : IMediaStreamUriService
    {
        private const string DateFormat = "yyyy-MM-dd-HHmmss-fffffffZ";

        private readonly IRemoteServerConnectionService remoteServerConnectionService;

        public MediaStreamUriService(IRemoteServerConnectionService remoteServerConnectionService)
        {
            this.remoteServerConnectionService = remoteServerConnectionService;
        }

        public Uri GetSourceFilterLiveViewUri(ServerId serverId, int cameraId, RequestedQualityLevel qualityLevel, bool useAudioIfAvailable, bool showOverlays, MediaServerSessionRecord mediaServerSessionRecord)
        {
            var query = CreateQuery("liveview", mediaServerSessionRecord);
            query.Add("camera", cameraId);
            query.Add("quality", ToQualityText(qualityLevel));
            query.Add("audio", useAudioIfAvailable);
            query.Add("overlays", showOverlays);
            return CreateUri("tcp", serverId, query);
        }

        public Uri GetSourceFilterPlaybackUri(PlaybackRequest request)
        {
            return CreateUri("tcp", request.ServerId, CreatePlaybackQuery(request));
        }

        public Uri GetExportPlaybackUri(PlaybackRequest request)
        {
            return CreateUri("http", request.ServerId, CreatePlaybackQuery(request));
        }

        public Uri GetHttpVideoAnalyticsUri(ServerId serverId, DateTime start, DateTime end, MediaServerSessionRecord mediaServerSessionRecord)
        {
            var query = CreateQuery("analytics", mediaServerSessionRecord);
            query.Add("start", ToDateText(start));
            query.Add("end", ToDateText(end));
            return CreateUri("http", serverId, query);
        }

        public Uri GetHttpAudioTransmitUri(ServerId serverId, IdDto deviceId, MediaServerSessionRecord mediaServerSessionRecord)
        {
            var query = CreateQuery("audiotransmit", mediaServerSessionRecord);
            query.Add("device", deviceId.Id);
            return CreateUri("http", serverId, query);
        }

        private static UrlQueryBuilder CreatePlaybackQuery(PlaybackRequest request)
        {
            var query = CreateQuery("playback", request.MediaServerSessionRecord);
            query.Add("camera", request.CameraId);
            query.Add("recordingId", request.ExtendedRecordingId);
            if (request.Start.HasValue)
            {
                query.Add("start", ToDateText(request.Start.Value));
            }

            if (request.End.HasValue)
            {
                query.Add("end", ToDateText(request.End.Value));
            }

            if (request.DataRateLimit.HasValue)
            {
                query.Add("dataRateLimit", request.DataRateLimit.Value);
            }

            if (request.FrameRateLimit.HasValue)
            {
                query.Add("frameRateLimit", request.FrameRateLimit.Value);
            }

            query.Add("audio", request.UseAudioIfAvailable);
            query.Add("prerolling", request.UseFramePrerolling);
            query.Add("overlays", request.ShowOverlays);
            if (request.IncludeMetadata)
            {
                query.Add("metadata", true);
            }

            return query;
        }

        private static UrlQueryBuilder CreateQuery(string mode, MediaServerSessionRecord mediaServerSessionRecord)
        {
            var query = new UrlQueryBuilder();
            query.Add("mode", mode);
            query.Add("session", mediaServerSessionRecord.SessionId);
            return query;
        }

        /// <summary>
        /// A server with no connection is an error of the caller: streams are only asked for on connected servers.
        /// </summary>
        private Uri CreateUri(string scheme, ServerId serverId, UrlQueryBuilder query)
        {
            var connection = this.remoteServerConnectionService.TryGetRemoteServerConnection(serverId)
                ?? throw new InvalidOperationException($"No connection to server {serverId}");

            return new UriBuilder(scheme, connection.Address, connection.ServerStreamingPort) { Query = query.ToString() }.Uri;
        }

        private static string ToDateText(DateTime time)
        {
            return time.ToUniversalTime().ToString(DateFormat, CultureInfo.InvariantCulture);
        }

        private static string ToQualityText(RequestedQualityLevel qualityLevel)
        {
            switch (qualityLevel)
            {
                case RequestedQualityLevel.Medium:
                    return "medium";
                case RequestedQualityLevel.Low:
                    return "low";
                case RequestedQualityLevel.HighestAvailable:
                    return "highestavailable";
                case RequestedQualityLevel.External:
                    return "external";
                default:
                    return "high";
            }
        }
    }
}
