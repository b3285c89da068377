/*
 * Prepares live and playback streams and runs the HTTP listeners that serve them. Each Prepare
 * method checks its inputs in a fixed order and returns the first failing status instead of
 * throwing, so the caller gets one status per request. Playback registers a resource with the
 * request server under a fresh GUID and returns a relative URI made of that GUID. Start creates
 * the RTSP-over-HTTP handler before the listeners that forward GET and POST requests to it, and
 * Stop takes these down in reverse order.
 */
using System;
using System.Collections.Generic;
using AcsCore.VapixMediaStreaming;
using Server.Common;
using Server.Common.ServerStartup;
using Server.Common.Transactions;
using Server.DeviceHandling.DeviceCore;
using Server.DeviceHandling.Devices.Private.Adapters.Persistence;
using Server.Streaming.MediaStreamingClient;
using Server.Video.Recording;
using MediaServer.Http;
using MediaServer.MediaStreaming.RtspOverHttp;
using MediaServer.Server;
using Server.Video.CameraCore;
using Server.Video.CameraCore.Private.Adapters.Persistence;
using Server.Common.DatabaseHandling;
using Server.DeviceHandling.Certificates;
using Server.Streaming.MediaStreamingServer;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Exceptions;
using Telvonex.Core.Logging;

namespace MediaServer.Services
{
    [SingleInstance]
    public partial class MediaServerService : Component, IMediaServerService, IMediaServerStartService
    {
        private readonly IMediaServerConfigurationService configurationService;
        private readonly IMediaProfileService mediaProfileService;
        private readonly IMediaRequestServer resourceServer;
        private readonly IHttpsValidationService httpsValidationService;
        private readonly IBlockedPortsStatusSenderService blockedPortsStatusSenderService;
        /// <summary>
        /// Created by Start only when web services are enabled; otherwise it stays null.
        /// </summary>
        private HttpServer sdkHttpServer;
        private HttpServer acsApiHttpServer;
        /// <summary>
        /// Non-null between Start and Stop; Stop uses it to tell whether the service is running.
        /// </summary>
        private MediaHttpServer rtspOverHttpServer;

        public MediaServerService(IMediaServerConfigurationService configurationService, IMediaProfileService mediaProfileService, IMediaRequestServer resourceServer, IHttpsValidationService httpsValidationService, IBlockedPortsStatusSenderService blockedPortsStatusSenderService)
        {
            this.configurationService = configurationService;
            this.mediaProfileService = mediaProfileService;
            this.resourceServer = resourceServer;
            this.httpsValidationService = httpsValidationService;
            this.blockedPortsStatusSenderService = blockedPortsStatusSenderService;
        }

        public override string ComponentName
        {
            get { return "MediaServer"; }
        }

        /// <summary>
        /// Checks run in this order: transport given, transport supported, camera found, camera
        /// enabled, profile found, conversion succeeded. Each failure returns a LiveView result
        /// carrying that status.
        /// </summary>
        public virtual PreparedStreamResult PrepareLiveStream(ILegacyReadSession session, ValueObjectReference<CameraVO> cameraVOReference, Transport transport, bool hasAudioAccess, IEnumerable<QualityLevel> qualityLevelPriorities)
        {
            if (transport == null)
            {
                return GetPreparedStreamResult(PreparedStreamStatus.NoTransportSpecified);
            }
            if (!IsSupportedTransportProtocol(transport))
            {
                return GetPreparedStreamResult(PreparedStreamStatus.TransportNotSupported);
            }
            
            var cameraVO = cameraVOReference.GetValueObject(session);
            if (cameraVO == null)
            {
                return  GetPreparedStreamResult(PreparedStreamStatus.CameraNotFound);
            }

            if (!cameraVO.IsEnabled)
            {
                return GetPreparedStreamResult(PreparedStreamStatus.CameraDisabled);
            }

            // Null here also covers a ServerException from the profile service, which is logged as
            // a warning.
            var mediaConfiguration = GetCameraMediaProfile(cameraVO.Id, qualityLevelPriorities);
            if (mediaConfiguration == null)
            {
                return GetPreparedStreamResult(PreparedStreamStatus.NoDefaultConfigurationFound);
            }

            // GetVapixPropertiesVO throws ServerException when the device has no properties, and
            // this method does not catch it.
            var mediaRequestConfiguration = VOConverter.ToMediaConfiguration(cameraVO,mediaConfiguration, GetVapixPropertiesVO(session, cameraVO), false);
            if (mediaRequestConfiguration == null)
            {
                return GetPreparedStreamResult(PreparedStreamStatus.NoDefaultConfigurationFound);
            }

            Log.Debug("Prepare live stream from {0}.", cameraVO.Name);

            // Without audio access, or with no audio in the configuration, audio stays off;
            // otherwise all audio is requested. Analytics are always
            // dropped.
            if (!hasAudioAccess || mediaRequestConfiguration.AudioRequest == AudioRequest.None)
            {
                mediaRequestConfiguration = new VapixMediaStreamConfiguration(mediaRequestConfiguration.VideoConfiguration, AudioRequest.None, AnalyticsRequest.None, mediaRequestConfiguration.IsFailoverRecordingRequested, null);
            }
            else
            {
                mediaRequestConfiguration = new VapixMediaStreamConfiguration(mediaRequestConfiguration.VideoConfiguration, AudioRequest.All, AnalyticsRequest.None, mediaRequestConfiguration.IsFailoverRecordingRequested, null);
            }
            
            // The rebuilt configuration replaces the converted one, so only its video part and
            // failover flag carry over.
            return CreateLiveResource(cameraVO, transport, mediaRequestConfiguration);
        }

        /// <summary>
        /// Accepts only RTSP over HTTP over TCP, while live streams also take HTTP over TCP; every
        /// result here carries Playback mode.
        /// </summary>
        public PreparedStreamResult PreparePlaybackStream(RecordingId recordingId, Transport transport, bool hasAudioAccess)
        {
            if (transport == null)
            {
                return new PreparedStreamResult(PreparedStreamStatus.NoTransportSpecified, StreamMode.Playback);
            }
            if (!(transport.Equals(Transport.RtspOverHttpOverTcp)))
            {
                return new PreparedStreamResult(PreparedStreamStatus.TransportNotSupported, StreamMode.Playback);
            }
             
            Log.Debug($"Prepare playback stream for {recordingId}");
            // The GUID serves both as the resource key on the request server and as the relative
            // URI handed back.
            string sessionId = GenerateSessionId();
            Uri resourceUri = BuildResourceUri(sessionId);

            try
            {
                resourceServer.AddResource(sessionId, new RtspOverHttpPlaybackResource(recordingId, hasAudioAccess));
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                return new PreparedStreamResult(PreparedStreamStatus.RecordingNotFound, StreamMode.Playback);
            }

            // A successful result carries the request server's resource timeout, with both
            // invalidation flags left at their default of true.
            return new PreparedStreamResult(PreparedStreamStatus.Ok, StreamMode.Playback, resourceUri, resourceServer.ResourceTimeout);
        }

        /// <summary>
        /// Lists the same two transports that IsSupportedTransportProtocol accepts, with RTSP over
        /// HTTP over TCP first.
        /// </summary>
        public Transport[] GetTransports()
        {
            return new[]
                   {
                       Transport.RtspOverHttpOverTcp,
                       Transport.HttpOverTcp
                   };
        }

        private static bool IsSupportedTransportProtocol(Transport transport)
        {
            // Transport.Equals compares the whole tunnel chain, so HTTP without a TCP tunnel is
            // rejected.
            return transport.Equals(Transport.RtspOverHttpOverTcp)
                   || transport.Equals(Transport.HttpOverTcp);
        }

        /// <summary>
        /// Builds only live-view results; playback builds its own results with StreamMode.Playback.
        /// </summary>
        private static PreparedStreamResult GetPreparedStreamResult(PreparedStreamStatus status)
        {
            return new PreparedStreamResult(status, StreamMode.LiveView);
        }

        private static VapixPropertiesVO GetVapixPropertiesVO(ILegacyReadSession session, CameraVO camera)
        {
            var vapixVO = session.Read<VapixPropertiesVO>((DeviceId)camera.Device.Id);
            if (vapixVO == null)
            {
                throw new ServerException("Could not find VapixPropertiesVO for id: {0}", camera.Device.Id);
            }

            return vapixVO;
        }

        private CameraMediaProfile GetCameraMediaProfile(CameraId cameraId, IEnumerable<QualityLevel> qualityLevelPriorities)
        {
            try
            {
                return mediaProfileService.GetProfile(cameraId, qualityLevelPriorities);
            }
            catch (ServerException se)
            {
                Log.Warn("Could not get camera media profile for {0}: {1}", cameraId, se.Message);
                return null;
            }
        }

        /// <summary>
        /// The RTSP-over-HTTP handler has to exist before either listener starts, because both send
        /// requests to HandleHttpRequest, which uses it.
        /// </summary>
        public void Start()
        {
            Log.Debug("Starting");

            rtspOverHttpServer = new MediaHttpServer(resourceServer);

            int acsApiMediaServerHttpPort = configurationService.MediaServerConfiguration.AcsApiMediaServerHttpPort;
            // Only this listener reports blocked ports; the SDK listener below gets a callback
            // that ignores them.
            acsApiHttpServer = new HttpServer(acsApiMediaServerHttpPort,  HandleHttpRequest, ReportBlockedPort);
            acsApiHttpServer.Start();

            if (configurationService.MediaServerConfiguration.UseWebServices)
            {
                int sdkMediaServerHttpPort = configurationService.MediaServerConfiguration.MediaServerHttpPort;
                sdkHttpServer = new HttpServer(sdkMediaServerHttpPort, HandleHttpRequest, port => { });
                sdkHttpServer.Start();
            }

            Log.Debug("Started");
        }

        /// <summary>
        /// The listeners stop before the handler they forward to is disposed. A second call, or a
        /// call before Start, does nothing.
        /// </summary>
        public void Stop()
        {
            if (rtspOverHttpServer != null)
            {
                Log.Debug("Stopping");

                if (sdkHttpServer != null)
                {
                    sdkHttpServer.Stop();
                    sdkHttpServer = null;
                }

                if (acsApiHttpServer != null)
                {
                    acsApiHttpServer.Stop();
                    acsApiHttpServer = null;
                }

                rtspOverHttpServer.Dispose();
                rtspOverHttpServer = null;

                Log.Debug("Stopped");
            }
        }

        private void HandleHttpRequest(HttpIncomingRequest request)
        {
            // Requests with any other method are ignored here.
            if (request.Method == "GET" || request.Method == "POST")
            {
                rtspOverHttpServer.HandleRequest(request);
            }
        }

        private static Uri BuildResourceUri(string sessionId)
        {
            // The URI is relative and consists of the session id alone.
            return new Uri(sessionId, UriKind.Relative);
        }

        private static string GenerateSessionId()
        {
            return Guid.NewGuid().ToString();
        }

        private void ReportBlockedPort(int port)
        {
            // Wraps the single port in a list for the status sender.
            blockedPortsStatusSenderService.ReportBlockedPorts(new List<int> { port });
        }
    }
}
