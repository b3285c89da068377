/*
 * Turns stream requests into RTSP URIs for a camera. Live requests go through a firmware check:
 * generation-4 cameras get the path-style MPEG-4 URL, and every other camera gets the
 * telvonex-media URL. That URL's query is assembled in a fixed order from profile, video, audio,
 * analytics and failover settings, using UrlQueryParts and the MediaUrlParameters names. Playback
 * and metadata requests skip the firmware check and put a fixed query straight into the
 * telvonex-media format. Unsupported combinations throw GeneralMediaException, ArgumentException
 * or an Asserter failure instead of producing a URL.
 */
using System;
using System.Globalization;

using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;

using AcsCore.VapixMediaStreaming.Private;

namespace AcsCore.VapixMediaStreaming
{
    /// <summary>
    /// Builds RTSP URLs for Vapix 2.
    /// </summary>
    public static class VapixRtspUrlBuilder
    {
        /// <summary>
        /// Cameras reporting this firmware generation get the MPEG-4 style URL instead of the
        /// telvonex-media URL.
        /// </summary>
        private const short VapixTwoCameraGeneration = 4;
        /// <summary>
        /// {0} is the camera address and {1} the one-based view number.
        /// </summary>
        private const string Mpeg4UrlFormat = "rtsp://{0}/mpeg4/{1}/media.amp";
        /// <summary>
        /// {1} receives a query without its '?', which the format already supplies.
        /// </summary>
        private const string TelvonexMediaUrlFormat = "rtsp://{0}/telvonex-media/media.amp?{1}";

        /// <summary>
        /// Gets a Vapix 2 RTSP URL for a live media stream
        /// </summary>
        public static Uri GetLiveUrl(VapixMediaStreamConfiguration configuration, TelvonexCamera camera)
        {
            Parameter.RequiresNotNull(configuration, "configuration");
            Parameter.RequiresNotNull(camera, "camera");

            // Only generation 4 takes this branch.
            if (!SupportsTelvonexMediaUrl(camera))
            {
                // Only the video configuration is passed. Profile, audio, analytics and failover
                // settings have no effect on this path.
                return GetMpeg4Url(camera, configuration.VideoConfiguration);
            }

            return GetTelvonexMediaUrl(configuration, camera);
        }

        /// <summary>
        /// Gets a Vapix 2 RTSP URL for a playback media stream
        /// </summary>
        public static Uri GetPlaybackUrl(string recordingId, TelvonexCamera camera)
        {
            // The recording id is inserted verbatim, and pull=1 is always appended.
            var querySegment = string.Format(CultureInfo.InvariantCulture, "recordingid={0}&pull=1", recordingId);
            return GetTelvonexMediaUrl(camera, querySegment);
        }

        /// <summary>
        /// Gets a Vapix 2 RTSP URL for a media stream.
        /// </summary>
        public static Uri GetMetadataUrl(ApplicationDataConfiguration applicationDataConfiguration, TelvonexCamera camera)
        {
            // Any format other than Metadata is rejected before a URL is built.
            if (applicationDataConfiguration.ApplicationDataFormat != ApplicationDataFormat.Metadata)
            {
                throw new ArgumentException(
                    $"Format {ApplicationDataFormatConverter.ToText(applicationDataConfiguration.ApplicationDataFormat)} " +
                    "is not supported. The Metadata URL can only be used by the metadata format.",
                    nameof(applicationDataConfiguration));
            }

            // Video and audio are switched off and metadata and events on. The subscription filter
            // text is appended as given after the final '&'.
            var queryString = $"video=0&audio=0&metadata=1&event=on&{applicationDataConfiguration.SubscriptionFilters}";

            return GetTelvonexMediaUrl(camera, queryString);
        }

        /// <summary>
        /// Is able to handle the newest Media URL specification.
        /// From 2016-08-31 this is not true for the 4 generation of Telvonex cameras with a specific firmware level
        /// that requires the backwards compatible mpeg4 URL specification to work.
        /// </summary>
        private static bool SupportsTelvonexMediaUrl(TelvonexCamera camera)
        {
            // An unknown generation is treated as supporting the newer telvonex-media URL, with a
            // warning logged.
            if (!camera.FirmwareGeneration.HasValue)
            {
                Log.Warn("Unknown firmware version");
                return true;
            }

            // A known generation other than exactly 4 counts as supporting the newer URL.
            return camera.FirmwareGeneration != VapixTwoCameraGeneration;
        }

        /// <summary>
        /// This media URL support the use of mpeg-4 video and is backwards compatible,
        /// but will stop working when the Vapix 3 media URLs are the only ones supported.
        /// </summary>
        private static Uri GetMpeg4Url(TelvonexCamera camera, VideoConfiguration videoConfiguration)
        {
            // A null video configuration, or any encoding other than MPEG-4, falls through to the
            // exception.
            if (videoConfiguration != null && videoConfiguration.EncodingConfiguration.Encoding == VideoEncoding.Mpeg4)
            {
                return new Uri(string.Format(
                    CultureInfo.InvariantCulture,
                    Mpeg4UrlFormat,
                    camera.Address,
                    videoConfiguration.Source.VideoViewIndex + 1));
            }

            throw new GeneralMediaException("The Vapix 2 RTSP URL type can only be used with MPEG-4");
        }

        /// <summary>
        /// This media URL support the use of video, audio, analytics and failover recording.
        /// </summary>
        private static Uri GetTelvonexMediaUrl(VapixMediaStreamConfiguration configuration, TelvonexCamera camera)
        {
            // Note that the profile parameter must be set first because it will override all other parameters
            var queryParts = new UrlQueryParts();

            // A null profile sends no streamprofile key at all.
            if (configuration.Profile != null)
            {
                queryParts.Add(MediaUrlParameters.StreamProfileParameter, configuration.Profile);
            }

            // This step always adds at least one part, either video=0 or camera=N, so the query is
            // never empty and the join below cannot fail.
            AddVideoParameters(queryParts, configuration.VideoConfiguration);
            AddAudioParameters(queryParts, configuration.AudioRequest, configuration.AudioChannel);
            AddAnalyticsParameters(queryParts, configuration.AnalyticsRequest);

            if (configuration.IsFailoverRecordingRequested)
            {
                AddFailoverParameter(queryParts);
            }

            // Example: H.264, view 0, target 15 fps, Unessential audio and no analytics give
            // "?camera=1&videocodec=h264&fps=15".
            return GetTelvonexMediaUrl(camera, queryParts.ToString());
        }

        private static void AddAudioParameters(UrlQueryParts queryParts, AudioRequest audioRequest, int? audioChannel)
        {
            // Only a required audio request can add a channel. Unessential leaves the camera's
            // default by sending nothing.
            switch (audioRequest)
            {
                case AudioRequest.AudioRequired:
                    queryParts.Add(MediaUrlParameters.HasAudioParameter, MediaUrlParameters.EnabledValue);
                    AddAudioChannelParameters(queryParts, audioChannel);
                    break;
                case AudioRequest.NoAudio:
                    queryParts.Add(MediaUrlParameters.HasAudioParameter, MediaUrlParameters.DisabledValue);
                    break;
                case AudioRequest.Unessential:
                    break;
                default:
                    // This catches values outside the three named requests.
                    throw Asserter.FailException("Invalid audio request: {0}", audioRequest);
            }
        }

        private static void AddAudioChannelParameters(UrlQueryParts queryParts, int? audioChannel)
        {
            if (audioChannel.HasValue)
            {
                // Channels are zero-based here, so channel 0 is sent as audiochannel=1.
                queryParts.Add(MediaUrlParameters.AudioChannelParameter, audioChannel.Value + 1);
            }
        }

        private static void AddAnalyticsParameters(UrlQueryParts queryParts, AnalyticsRequest analyticsRequest)
        {
            // Only a single analytics value is ever sent, and NoAnalytics adds nothing.
            switch (analyticsRequest)
            {
                case AnalyticsRequest.BoundingBox:
                    queryParts.Add(MediaUrlParameters.AnalyticsParameter, MediaUrlParameters.BoundingBoxValue);
                    break;
                case AnalyticsRequest.Polygon:
                    queryParts.Add(MediaUrlParameters.AnalyticsParameter, MediaUrlParameters.PolygonValue);
                    break;
                case AnalyticsRequest.NoAnalytics:
                    break;
                default:
                    throw Asserter.FailException("Invalid analytics request: {0}", analyticsRequest);
            }
        }

        private static void AddVideoParameters(UrlQueryParts queryParts, VideoConfiguration? videoConfiguration)
        {
            if (videoConfiguration == null)
            {
                // With no video configuration, video is turned off explicitly rather than left to
                // the camera default.
                queryParts.Add("video", MediaUrlParameters.DisabledValue);
                return;
            }

            AddVideoEnabledParameters(queryParts, videoConfiguration);
        }

        // Sets parameters for a video configuration
        private static void AddVideoEnabledParameters(UrlQueryParts queryParts, VideoConfiguration? videoConfiguration)
        {
            Parameter.RequiresNotNull(videoConfiguration);
            // The view index is zero-based and the camera key is one-based, so index 0 becomes
            // camera=1.
            queryParts.Add(MediaUrlParameters.CameraParameter, videoConfiguration.Source.VideoViewIndex + 1);

            // MPEG-4 sends only its codec, so frame rate, key frame interval, resolution and
            // compression are not sent for it.
            if (videoConfiguration.EncodingConfiguration.Encoding == VideoEncoding.Mpeg4)
            {
                queryParts.Add(MediaUrlParameters.VideoCodecParameter, GetVideoFormatString(VideoEncoding.Mpeg4));
            }
            else
            {
                AddVideoConfigParameters(queryParts, videoConfiguration);
            }

            // Overlay switches are appended after all encoding parameters, for every encoding
            // including MPEG-4.
            if (videoConfiguration.OverlayConfiguration != null)
            {
                AddOverlayParameters(queryParts, videoConfiguration.OverlayConfiguration);
            }
        }

        private static Uri GetTelvonexMediaUrl(TelvonexCamera camera, string queryString)
        {
            // The address is placed directly before the path, so it must already be in host form.
            return new Uri(string.Format(CultureInfo.InvariantCulture, TelvonexMediaUrlFormat, camera.Address, queryString));
        }

        private static void AddVideoConfigParameters(UrlQueryParts queryParts, VideoConfiguration? configuration)
        {
            Parameter.RequiresNotNull(configuration);
            VideoEncodingConfiguration encodingConfiguration = configuration.EncodingConfiguration;

            // MJPEG is the camera default and is signalled by leaving videocodec out. This also
            // keeps MJPEG away from GetVideoFormatString, which has no case for it.
            if (encodingConfiguration.Encoding != VideoEncoding.Mjpeg)
            {
                queryParts.Add(MediaUrlParameters.VideoCodecParameter, GetVideoFormatString(encodingConfiguration.Encoding));
            }

            if (configuration.TargetFrameRate.HasValue)
            {
                // MaxTargetFrameRate is 0 and is sent as fps=0. A positive value is rounded up, so
                // 12.5 gives fps=13. Zero-below values and NaN fail both tests and throw.
                var fps = configuration.TargetFrameRate.Value == VideoConfiguration.MaxTargetFrameRate
                    ? 0
                    : configuration.TargetFrameRate.Value > 0
                        ? (int)Math.Ceiling(configuration.TargetFrameRate.Value)
                        : throw new GeneralMediaException($"Invalid target frame rate requested: {configuration.TargetFrameRate}");
                queryParts.Add(MediaUrlParameters.FrameRateParameter, fps);
            }

            // This throws for an encoding that cannot carry an interval, even after the codec and
            // fps parts are already added.
            SetVideoKeyFrameParameters(queryParts, encodingConfiguration);

            var resolution = encodingConfiguration.Resolution;
            // A null or empty resolution is skipped. Any other text is sent unchanged.
            if (!string.IsNullOrEmpty(resolution))
            {
                queryParts.Add(MediaUrlParameters.ResolutionParameter, resolution);
            }

            var compression = encodingConfiguration.Compression;
            if (compression.HasValue)
            {
                // The VideoEncodingConfiguration constructor already limits compression to 0
                // through 100.
                queryParts.Add(MediaUrlParameters.CompressionParameter, compression.Value);
            }
        }

        private static void SetVideoKeyFrameParameters(
            UrlQueryParts queryParts,
            VideoEncodingConfiguration encodingConfiguration)
        {
            // An unset interval sends nothing whatever the encoding, so MJPEG without an interval
            // passes.
            if (!encodingConfiguration.KeyFrameInterval.HasValue)
            {
                return;
            }

            switch (encodingConfiguration.Encoding)
            {
                case VideoEncoding.JpegSnapshot:
                case VideoEncoding.Mpeg4:
                    throw new GeneralMediaException(
                        "Video key frame interval cannot be set for video encoding " +
                        VideoEncodingConverter.ToText(encodingConfiguration.Encoding) +
                        ". Use VapixMediaConfiguration.DefaultVideoKeyFrameInterval.");
                case VideoEncoding.H264:
                case VideoEncoding.H265:
                case VideoEncoding.AV1:
                    // An interval of 0 is allowed by the constructor and is sent as 0.
                    queryParts.Add(
                        MediaUrlParameters.VideoKeyFrameIntervalParameter,
                        encodingConfiguration.KeyFrameInterval.Value);
                    break;
                // MJPEG with a key frame interval ends up here and throws.
                default:
                    throw new GeneralMediaException($"Unknown video encoding: {encodingConfiguration.Encoding}");
            }
        }

        private static void AddOverlayParameters(UrlQueryParts queryParts, VideoOverlayConfiguration configuration)
        {
            // Each switch is sent only when set, as 1 for true and 0 for false. Unset switches
            // leave the camera default.
            if (configuration.ShowClock.HasValue)
            {
                queryParts.Add(MediaUrlParameters.ShowClockParameter, GetEnabledOrDisabledValue(configuration.ShowClock.Value));
            }
            if (configuration.ShowDate.HasValue)
            {
                queryParts.Add(MediaUrlParameters.ShowDateParameter, GetEnabledOrDisabledValue(configuration.ShowDate.Value));
            }
            if (configuration.ShowText.HasValue)
            {
                queryParts.Add(MediaUrlParameters.ShowTextParameter, GetEnabledOrDisabledValue(configuration.ShowText.Value));
            }
            if (configuration.ShowImage.HasValue)
            {
                queryParts.Add(MediaUrlParameters.ShowOverlayImageParameter, GetEnabledOrDisabledValue(configuration.ShowImage.Value));
            }
        }

        private static void AddFailoverParameter(UrlQueryParts queryParts)
        {
            // This always appends a fixed length of 0 as the last part.
            queryParts.Add("failoverrecordinglength", 0);
        }

        private static string GetVideoFormatString(VideoEncoding encoding)
        {
            // MJPEG has no case and would reach the failure. Callers keep it out by omitting
            // videocodec for MJPEG.
            switch (encoding)
            {
                case VideoEncoding.JpegSnapshot:
                    return MediaUrlParameters.MjpegVideoCodec;
                case VideoEncoding.Mpeg4:
                    return MediaUrlParameters.Mpeg4VideoCodec;
                case VideoEncoding.H264:
                    return MediaUrlParameters.H264VideoCodec;
                case VideoEncoding.H265:
                    return MediaUrlParameters.H265VideoCodec;
                case VideoEncoding.AV1:
                    return MediaUrlParameters.Av1VideoCodec;
                default:
                    throw Asserter.FailException("Unsupported video encoding: {0}", encoding);
            }
        }

        private static string GetEnabledOrDisabledValue(bool value)
        {
            return value ? MediaUrlParameters.EnabledValue : MediaUrlParameters.DisabledValue;
        }
    }
}
