/*
 * Converts persisted camera and device value objects into streaming-library types.
 * ToTelvonexCamera builds the connection details: address, video view index, ports, firmware major
 * version, credentials, interface and HTTP or HTTPS schema. ToMediaConfiguration builds the stream
 * request from the camera's media profile: video view, encoding, resolution, compression and frame
 * rate, plus audio and analytics flags. The private helpers map enums one to one, or reduce values
 * to a flag or a major version.
 */
using System;
using AcsCore.VapixMediaStreaming;
using Telvonex;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Server.Video.CameraCore.Private.Adapters.Persistence;
using Server.DeviceHandling.Connectivity;
using Server.DeviceHandling.DeviceCore;
using Server.DeviceHandling.DeviceCore.Private.Adapters.Persistence;
using Server.DeviceHandling.Devices.Private.Adapters.Persistence;
using Server.Streaming.MediaStreamingClient;
using Server.Video.CameraCore.VideoViews;
using WindowsClientApi.DeviceHandling.Devices;

namespace MediaServer.Services
{
    public static class VOConverter
    {
        public static TelvonexCamera ToTelvonexCamera(CameraVO cameraVO)
        {
            // Only cameraVO itself is checked for null; its Device is dereferenced below without a
            // check.
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(cameraVO);

            // The video view index is parsed from VideoViewToken the same way ToVideoConfiguration
            // parses it, so the camera and the stream configuration refer to the same view.
            return new TelvonexCamera(
                address: DeviceConnectionLegacy.GetAddressFromDeviceVO(cameraVO.Device),
                videoViewIndex: VapixVideoViewParser.GetVideoViewIndex(cameraVO.VideoViewToken),
                httpPort: cameraVO.Device.HttpPort,
                httpsPort: cameraVO.Device.HttpsPort,
                firmware: GetFirmwareVersion(cameraVO.Device),
                username: cameraVO.Device.Username,
                password: cameraVO.Device.Password,
                interfaceId: cameraVO.Device.InterfaceId,
                schemaMode: GetSchemaMode(cameraVO.Device.SecurityMode));
        }

        public static VapixMediaStreamConfiguration ToMediaConfiguration(
            CameraVO cameraVO,
            CameraMediaProfile cameraMediaProfile,
            VapixPropertiesVO vapixPropertiesVO,
            bool isRequestingFailoverRecording = false)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(cameraMediaProfile);
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(vapixPropertiesVO);

            // Analytics are requested exactly when the device reports a metadata application.
            bool isAnalyticsEnabled = vapixPropertiesVO.HasMetadataApplication;

            return new VapixMediaStreamConfiguration(
                mediaClipConfiguration: ToVideoConfiguration(cameraVO, cameraMediaProfile.MediaProfile),
                audio: ToAudioRequest(cameraMediaProfile.MediaProfile),
                analytics: ToAnalyticsRequest(isAnalyticsEnabled),
                isForFailoverRecording: isRequestingFailoverRecording);
        }

        private static VideoConfiguration ToVideoConfiguration(CameraVO cameraVO, MediaProfile mediaProfile)
        {
            return new VideoConfiguration(
                videoView: new VideoView(VapixVideoViewParser.GetVideoViewIndex(cameraVO.VideoViewToken)),
                videoEncoding: ToVideoEncodingConfiguration(mediaProfile.VideoProfile),
                framerate: mediaProfile.VideoProfile.FrameRateRequest,
                videoOverlay: new VideoOverlayConfiguration());
        }

        /// <summary>
        /// Returns only the major component of the parsed firmware version. A string that
        /// SoftwareVersion does not accept as valid is logged as a warning, and the method returns
        /// null.
        /// </summary>
        private static int? GetFirmwareVersion(DeviceVO deviceVO)
        {
            string fullFirmwareString = deviceVO.FirmwareVersion;
            var firmwareVersion = new CA.Core.SoftwareVersion(fullFirmwareString);
            if (firmwareVersion.IsVersionValid)
            {
                return firmwareVersion.Version.Major;
            }

            Log.Warn("Unknown firmware version: {0}", fullFirmwareString);
            return null;
        }

        private static VideoEncodingConfiguration ToVideoEncodingConfiguration(VideoProfile videoProfile)
        {
            var videoEncoding = ToVideoEncoding(videoProfile.Encoding);
            // The resolution is passed on as its ToString text, not as a structured value.
            var resolution = videoProfile.Resolution.ToString();

            return new VideoEncodingConfiguration(videoEncoding, resolution, videoProfile.Compression);
        }

        /// <summary>
        /// Maps each of the four supported encodings to its same-named counterpart. Any other value
        /// reaches the default case.
        /// </summary>
        private static Telvonex.MediaStreaming.VideoEncoding ToVideoEncoding(global::Server.Streaming.MediaStreamingClient.VideoEncoding videoEncoding)
        {
            switch (videoEncoding)
            {
                case global::Server.Streaming.MediaStreamingClient.VideoEncoding.Jpeg:
                    return Telvonex.MediaStreaming.VideoEncoding.Jpeg;
                case global::Server.Streaming.MediaStreamingClient.VideoEncoding.Mpeg4:
                    return Telvonex.MediaStreaming.VideoEncoding.Mpeg4;
                case global::Server.Streaming.MediaStreamingClient.VideoEncoding.H264:
                    return Telvonex.MediaStreaming.VideoEncoding.H264;
                case global::Server.Streaming.MediaStreamingClient.VideoEncoding.H265:
                    return Telvonex.MediaStreaming.VideoEncoding.H265;
                default:
                    // FailException builds the exception and this line throws it, so an unmapped
                    // encoding aborts the conversion.
                    throw Telvonex.Core.Contracts.Asserter.FailException(
                        "Invalid video encoding: {0}",
                        videoEncoding);
            }
        }

        private static AudioRequest ToAudioRequest(MediaProfile audioRequest)
        {
            // Audio is enabled if either flag is set. For example, LiveViewAudio false and
            // RecordAudio true gives Enabled; it is Disabled only when both are false.
            return (audioRequest.LiveViewAudio || audioRequest.RecordAudio) ? AudioRequest.Enabled : AudioRequest.Disabled;
        }

        private static AnalyticsRequest ToAnalyticsRequest(bool isRequestingAnalytics)
        {
            return isRequestingAnalytics ? AnalyticsRequest.Enable : AnalyticsRequest.None;
        }

        private static SchemaMode GetSchemaMode(PersistentSecurityMode securityMode)
        {
            // The schema is Https when the converted security mode reports IsHttps, and Http in
            // every other case.
            return (SecurityModeConverter.ToSecurityMode(securityMode).IsHttps()) ? SchemaMode.Https : SchemaMode.Http;
        }
    }
}
