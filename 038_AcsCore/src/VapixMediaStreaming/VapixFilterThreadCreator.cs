using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.HttpMjpegClient;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Protocols.Rtsp;
using Telvonex.MediaStreaming.RtspClient;
using Telvonex.MediaStreaming.RtspClient.HttpConnection;
using Telvonex.MediaStreaming.TimeMapping;

namespace AcsCore.VapixMediaStreaming
{
    /// <summary>
    /// A filter thread creator for filter threads that sends HTTP or TCP requests to cameras.
    /// It holds configuration properties that are used over and over again for every camera.
    /// </summary>
    public class VapixFilterThreadCreator : IVapixFilterThreadCreator
    {
        /// <summary>
        /// These settings are shared by every filter thread this creator builds, so changing one
        /// affects all cameras.
        /// </summary>
        private readonly IHttpRtspClientInitializerService httpRtspClientInitializerService;
        private readonly string userAgentName;
        private readonly TimeSpan connectTimeout;
        private readonly TimeSpan keepConnectionTimeout;
        private readonly ClockDriftSettings clockDriftSettings;
        private readonly int maxNumberBufferedFrames;
        private readonly int maxRtpSequenceNumberGap;
        private readonly int maxNonSyncPointFrames;
        private readonly bool allowBasicAuthentication;

        /// <summary>
        /// A filter thread creator that is configured to create Vapix filter threads.
        /// </summary>
        /// <param name="httpRtspClientInitializerService">The service used to create the RTSP clients.</param>
        /// <param name="userAgentName">The name of the application creating the RTSP clients.</param>
        /// <param name="connectTimeout">
        ///     The maximum time to wait for an HTTP connection. After this time the operation and
        ///     the RTSP client will be attempted restarted.
        /// </param>
        /// <param name="keepConnectionTimeout">
        ///     The time an HTTP connection shall be kept without data being sent either from or to
        ///     the client.
        /// </param>
        /// <param name="clockDriftSettings">
        ///     Specifies the threshold and duration of past time stamps to use to determine if the
        ///     clock has drifted. This is the sum of the tolerance and nominal clock difference
        /// </param>
        /// <param name="maxNumberBufferedFrames">The maximum number of frames to keep stored if the connection is slow.</param>
        /// <param name="maxRtpSequenceNumberGap">The number of RTP packets that can be missing before a reconnect is performed.</param>
        /// <param name="allowBasicAuthentication">Specifies if basic authentication is allowed to be used.</param>
        public VapixFilterThreadCreator(
            IHttpRtspClientInitializerService httpRtspClientInitializerService,
            string userAgentName,
            TimeSpan connectTimeout,
            TimeSpan keepConnectionTimeout,
            ClockDriftSettings clockDriftSettings,
            int maxNumberBufferedFrames,
            int maxRtpSequenceNumberGap,
            bool allowBasicAuthentication = true
        )
        {
            this.httpRtspClientInitializerService = httpRtspClientInitializerService;
            this.userAgentName = userAgentName;
            this.connectTimeout = connectTimeout;
            this.keepConnectionTimeout = keepConnectionTimeout;
            this.clockDriftSettings = clockDriftSettings;
            this.maxNumberBufferedFrames = maxNumberBufferedFrames;
            this.maxRtpSequenceNumberGap = maxRtpSequenceNumberGap;
            this.allowBasicAuthentication = allowBasicAuthentication;

            // At most 1000 consecutive frames without a sync point are allowed through on RTSP
            // live streams before NonSyncPointLimiter acts.
            maxNonSyncPointFrames = 1000;
        }

        /// <summary>
        /// Creates a filter thread based on the configuration specified for an Telvonex camera. The method will create filters
        /// for Telvonex communication protocol and handle the dataflow within filters. It has the following limitations:
        /// * Camera must be an Telvonex camera, no generic M-JPEG cameras supported.
        /// * Only image data of types MediaSubtype.MJpg, MediaSubtype.H264, MediaSubtype.YUY2 and MediaSubtype.NV12 is supported
        /// * Audio data of type MediaSubtype.Mpeg2AudioPayload, MediaSubtype.ADPCM, MediaSubtype.MuLaw and MediaSubtype.Pcm is supported
        /// </summary>
        /// <param name="mediaFrameWriteFilter">Filter to receive the parsed data.</param>
        /// <param name="camera">Camera information</param>
        /// <param name="configuration">Configuration of video and audio to obtain.</param>
        /// <returns>The filter thread that will get the media data.</returns>
        public IFilterThread Create(IWriteFilter<MediaFrame> mediaFrameWriteFilter, TelvonexCamera camera, VapixMediaStreamConfiguration configuration)
        {
            return Create(mediaFrameWriteFilter, camera, configuration, null, null);
        }

        /// <summary>
        /// Creates a filter thread based on the configuration specified for an Telvonex camera. The method will create filters
        /// for Telvonex communication protocol and handle the dataflow within filters. It has the following limitations:
        /// * Camera must be an Telvonex camera, no generic M-JPEG cameras supported.
        /// * Only image data of types MediaSubtype.MJpg, MediaSubtype.H264, MediaSubtype.YUY2 and MediaSubtype.NV12 is supported
        /// * Audio data of type MediaSubtype.Mpeg2AudioPayload, MediaSubtype.ADPCM, MediaSubtype.MuLaw and MediaSubtype.Pcm is supported
        /// </summary>
        /// <param name="mediaFrameWriteFilter">Filter to receive the parsed data.</param>
        /// <param name="camera">Camera information</param>
        /// <param name="configuration">Configuration of video and audio to obtain.</param>
        /// <param name="streamParameterReceived">Action to handle values received in parameter sets such as the X-Parameters RTSP parameter.</param>
        /// <param name="mediaTimeMappingUpdated">Action to handle updated media time mappings.</param>
        /// <returns>The filter thread that will get the media data.</returns>
        public IFilterThread Create(IWriteFilter<MediaFrame> mediaFrameWriteFilter, TelvonexCamera camera, VapixMediaStreamConfiguration configuration, StreamParameterReceivedAction streamParameterReceived, MediaTimeMappingUpdated mediaTimeMappingUpdated)
        {
            Parameter.RequiresNotNull(mediaFrameWriteFilter);
            Parameter.RequiresNotNull(camera);
            Parameter.RequiresNotNull(configuration);

            // Each pipeline gets its own byte thread at above-normal priority with an 8192 buffer
            // size. The returned thread owns the whole filter chain built below.
            var byteFilterThread = new ByteFilterThread(ThreadPriority.AboveNormal, 8192);
            // Frames are buffered up to maxNumberBufferedFrames so a slow consumer does not stall
            // the network thread. The buffer writes into the caller's filter.
            var asynchronousFrameBuffer = new AcsCore.MediaStreaming.AsynchronousFrameBuffer(
                maxNumberBufferedFrames,
                null,
                false,
                true
            ) { Output = mediaFrameWriteFilter };

            var acceptedAudioEncodings = GetAcceptedAudioEncodings(configuration.AudioRequest);

            var videoConfiguration = configuration.VideoConfiguration;
            // Without a video configuration this is an audio-only stream, which is only possible
            // over RTSP.
            if (videoConfiguration == null)
            {
                // The thread name is set before the validation throws, but the thread is discarded
                // if it throws.
                byteFilterThread.ThreadName = camera.Address;
                if (configuration.AudioRequest == AudioRequest.NoAudio)
                {
                    throw new ArgumentException("Either video or audio must be requested.", nameof(configuration));
                }

                var mediaFormatVerifier = new MediaFormatVerifier(VideoEncoding.None, acceptedAudioEncodings)
                {
                    Output = asynchronousFrameBuffer
                };

                BuildRtspFilters(byteFilterThread, camera, configuration, mediaFormatVerifier, streamParameterReceived, mediaTimeMappingUpdated);
            }
            else
            {
                // The thread name includes the view index so several streams from one camera can
                // be told apart.
                byteFilterThread.ThreadName = camera.Address + "/" + videoConfiguration.Source.VideoViewIndex;
                var videoEncoding = videoConfiguration.EncodingConfiguration.Encoding;
                var mediaFormatVerifier = new MediaFormatVerifier(videoEncoding, acceptedAudioEncodings)
                {
                    Output = asynchronousFrameBuffer
                };

                // M-JPEG uses the multipart HTTP CGI. Every other supported encoding goes over
                // RTSP tunnelled in HTTP.
                switch (videoEncoding)
                {
                    case VideoEncoding.MotionJpeg:
                        BuildMultipartHttpMjpegFilters(byteFilterThread, camera, videoConfiguration, mediaFormatVerifier);
                        break;

                    case VideoEncoding.H264: // fall through
                    case VideoEncoding.H265:
                    case VideoEncoding.YuvUncompressed8Bits422:
                    case VideoEncoding.YuvUncompressed8Bits420:
                        BuildRtspFilters(byteFilterThread, camera, configuration, mediaFormatVerifier, streamParameterReceived, mediaTimeMappingUpdated);
                        break;

                    // Any other encoding, including VideoEncoding.Jpeg, is rejected here.
                    default:
                        throw new ArgumentException(
                            $"VideoEncoding {videoEncoding} is not supported.",
                            nameof(configuration)
                        );
                }
            }

            return byteFilterThread;
        }

        /// <summary>
        /// Creates a filter thread based on the specified failover recording for an Telvonex camera. The method will create filters
        /// for Telvonex communication protocol and handle the dataflow within filters. It has the following limitations:
        /// * Camera must be an Telvonex camera, no generic M-JPEG cameras supported.
        /// * Only image data of types MediaSubtype.MJpg, MediaSubtype.H264, MediaSubtype.YUY2 and MediaSubtype.NV12 is supported
        /// * Audio data of type MediaSubtype.Mpeg2AudioPayload, MediaSubtype.ADPCM, MediaSubtype.MuLaw and MediaSubtype.Pcm is supported
        /// </summary>
        /// <param name="mediaFrameWriteFilter">Filter to receive the parsed data.</param>
        /// <param name="camera">Camera information</param>
        /// <param name="vapixRecordingId">Vapix ID of the recording to playback.</param>
        /// <param name="mediaStartTime">UTC time of the first frame in the playback stream.</param>
        /// <returns>The filter thread that will get the media data from a failover recording.</returns>
        public IFilterThread Create(IWriteFilter<MediaFrame> mediaFrameWriteFilter, TelvonexCamera camera, string vapixRecordingId, DateTime mediaStartTime)
        {
            Log.Debug("Create filter thread to fetch the failover recording with VAPIX ID: {0}", vapixRecordingId);

            Parameter.RequiresNotNull(mediaFrameWriteFilter);
            Parameter.RequiresNotNull(camera);

            var byteFilterThread = new ByteFilterThread(ThreadPriority.AboveNormal, 8192);
            // Playback names its thread by camera.VideoSource, because there is no video
            // configuration here.
            byteFilterThread.ThreadName = camera.Address + "/" + camera.VideoSource;
            var asynchronousFrameBuffer = new AcsCore.MediaStreaming.AsynchronousFrameBuffer(
                maxNumberBufferedFrames,
                null,
                false,
                true
            ) { Output = mediaFrameWriteFilter };

            // Playback ignores audio and video configuration: the recording ID alone selects the
            // content.
            BuildLocalStorageRtspFilters(byteFilterThread, camera, vapixRecordingId, mediaStartTime, asynchronousFrameBuffer);

            return byteFilterThread;
        }

        /// <summary>
        /// AudioEncoding.None in the list means a stream without audio is accepted. AudioRequired
        /// omits it, so a missing audio track is rejected by the verifier.
        /// </summary>
        private static List<AudioEncoding> GetAcceptedAudioEncodings(AudioRequest audioRequest)
        {
            switch (audioRequest)
            {
                case AudioRequest.AudioRequired:
                    return new List<AudioEncoding>
                    {
                        AudioEncoding.Adpcm,
                        AudioEncoding.Mpeg2AudioLayer2,
                        AudioEncoding.Mpeg2AudioLayer3,
                        AudioEncoding.Mpeg1AudioLayer3
                    };

                case AudioRequest.NoAudio:
                    return new List<AudioEncoding> { AudioEncoding.None };

                case AudioRequest.Unessential:
                    return new List<AudioEncoding>
                    {
                        AudioEncoding.None,
                        AudioEncoding.Adpcm,
                        AudioEncoding.Mpeg2AudioLayer2,
                        AudioEncoding.Mpeg2AudioLayer3,
                        AudioEncoding.Mpeg1AudioLayer3
                    };
                default:
                    throw Asserter.FailException("Invalid audio request: {0}", audioRequest);
            }
        }

        /// <summary>
        /// Only the failover recording parameter is ever requested. The list is empty otherwise.
        /// </summary>
        private static List<string> GetParameterNamesToGet(VapixMediaStreamConfiguration configuration)
        {
            var parameterNamesToGet = new List<string>();

            if (configuration.IsFailoverRecordingRequested)
            {
                parameterNamesToGet.Add(RtspParameter.FailoverRecordingParameterName);
            }

            return parameterNamesToGet;
        }

        private void BuildRtspFilters(ByteFilterThread filterThread, TelvonexCamera camera, VapixMediaStreamConfiguration configuration, IWriteFilter<MediaFrame> mediaFrameWriteFilter, StreamParameterReceivedAction streamParameterReceived, MediaTimeMappingUpdated mediaTimeMappingUpdated)
        {
            var rtspUrl = VapixRtspUrlBuilder.GetLiveUrl(configuration, camera);
            var httpConnectionConfiguration = GetHttpConnectionConfiguration(camera, rtspUrl);
            var parameterNamesToGet = GetParameterNamesToGet(configuration);
            // On firmware generation 4 with no audio, RTCP reports are forced to contain no
            // trigger points.
            var forceRtcpReportsToContainNoTriggerPoints = camera.FirmwareGeneration == 4 && configuration.AudioRequest == AudioRequest.NoAudio;

            // H.264 and H.265 frames are dropped until the first sync point so decoders never
            // start mid-GOP. Other encodings have no such dependency.
            if (configuration.VideoConfiguration != null)
            {
                switch (configuration.VideoConfiguration.EncodingConfiguration.Encoding)
                {
                    case VideoEncoding.H264:
                    case VideoEncoding.H265:
                        mediaFrameWriteFilter = new InitialVideoSyncPointFilter() { Output = mediaFrameWriteFilter };
                        break;

                    default:
                        break;
                }
            }

            // Wrapped last, so the limiter sees frames before the sync point filter does. The
            // resulting chain is limiter, then sync point filter, then verifier, then buffer.
            mediaFrameWriteFilter = new NonSyncPointLimiter(maxNonSyncPointFrames) { Output = mediaFrameWriteFilter };

            var httpRtspClientConfiguration = new HttpRtspClientConfiguration(
                new RtspClientSessionParameters(
                    rtspUrl,
                    userAgentName,
                    parameterNamesToGet,
                    forceRtcpReportsToContainNoTriggerPoints,
                    null,
                    allowBasicAuthentication,
                    null,
                    mediaTimeMappingUpdated
                ),
                httpConnectionConfiguration,
                clockDriftSettings,
                maxRtpSequenceNumberGap,
                null,
                streamParameterReceived,
                false
            );

            httpRtspClientInitializerService.InitializeHttpRtspClient(
                filterThread,
                mediaFrameWriteFilter,
                httpRtspClientConfiguration
            );
        }

        private void BuildLocalStorageRtspFilters(ByteFilterThread filterThread, TelvonexCamera camera, string vapixRecordingId, DateTime mediaStartTime, IWriteFilter<MediaFrame> mediaFrameWriteFilter)
        {
            // Playback always starts at a sync point, but it gets no NonSyncPointLimiter.
            var syncPointFilter = new InitialVideoSyncPointFilter() { Output = mediaFrameWriteFilter };
            var rtspUrl = VapixRtspUrlBuilder.GetPlaybackUrl(vapixRecordingId, camera);
            // No parameter names are requested, trigger points are not forced, and mediaStartTime
            // sets where playback begins.
            var rtspClientSessionParameters = new RtspClientSessionParameters(
                rtspUrl,
                userAgentName,
                null,
                false,
                null,
                allowBasicAuthentication,
                mediaStartTime
            );

            var httpConnectionConfiguration = GetHttpConnectionConfiguration(camera, rtspUrl);

            var httpRtspClientConfiguration = new HttpRtspClientConfiguration(
                rtspClientSessionParameters,
                httpConnectionConfiguration,
                clockDriftSettings,
                maxRtpSequenceNumberGap,
                null
            );

            httpRtspClientInitializerService.InitializeHttpRtspClient(
                filterThread,
                syncPointFilter,
                httpRtspClientConfiguration
            );
        }

        /// <summary>
        /// The tunnel endpoint reuses the RTSP URL's host and path but takes the camera's HTTP or
        /// HTTPS scheme and port. Query and fragment are cleared so only the path reaches the HTTP
        /// connection.
        /// </summary>
        private HttpConnectionConfiguration GetHttpConnectionConfiguration(TelvonexCamera camera, Uri rtspUrl)
        {
            var schemaPort = camera.Schema == SchemaMode.Http
                ? camera.HttpPort
                : camera.HttpsPort;
            var serverUri = new UriBuilder(rtspUrl)
            {
                Scheme = camera.GetSchemaValue(),
                Query = string.Empty,
                Fragment = string.Empty,
                Port = schemaPort
            }.Uri;

            // Credentials are built per connection from the camera's current values, so later
            // edits to the camera apply only to new pipelines.
            var credentials = new System.Net.NetworkCredential(camera.UserName, camera.Password);
            var httpConnectionConfiguration = new HttpConnectionConfiguration(
                serverUri,
                credentials,
                connectTimeout,
                keepConnectionTimeout,
                userAgentName,
                allowBasicAuthentication,
                camera.RemoteCertificateValidationCallback,
                camera.InterfaceId,
                null,
                null,
                32767,
                camera.ProxyAddress
            );

            return httpConnectionConfiguration;
        }

        private void BuildMultipartHttpMjpegFilters(ByteFilterThread filterThread, TelvonexCamera camera, VideoConfiguration videoConfiguration, IWriteFilter<MediaFrame> mediaFrameWriteFilter)
        {
            var uri = VapixMjpegUrlBuilder.GetUrl(camera, videoConfiguration);
            var credentials = new System.Net.NetworkCredential(camera.UserName, camera.Password);
            // The MJPEG connector gets no certificate callback or proxy, unlike the RTSP path.
            var cameraConnector = new MjpegCameraConnector(new MjpegCameraConnectorParameters(uri, credentials, connectTimeout, keepConnectionTimeout, userAgentName, allowBasicAuthentication, camera.InterfaceId));
            var multipartParser = new MjpegMultipartParser();
            var jpegParser = new JpegFrameParser(
                keepConnectionTimeout,
                clockDriftSettings.Tolerance
            );

            // The connector is both source and input of the thread. The order of links is
            // connector, then multipart parser, then JPEG parser, then verifier.
            filterThread.Source = cameraConnector;
            filterThread.Input = cameraConnector;
            filterThread.Output = multipartParser;

            multipartParser.Output = jpegParser;
            jpegParser.Output = mediaFrameWriteFilter;
        }
    }
}
