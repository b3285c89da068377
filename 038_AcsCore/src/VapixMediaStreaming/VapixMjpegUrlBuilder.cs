/*
 * Builds the URL that requests a multipart M-JPEG stream from a camera's video.cgi endpoint.
 * GetUrl rejects any encoding other than M-JPEG. It then adds query parts in a fixed order: camera
 * number, frame rate, resolution, compression and, for firmware generation 2 only, showlength. The
 * firmware generation also picks the frame rate parameter name and the value sent for the maximum
 * rate. Unknown or unexpected generations are logged and treated like the newer ones.
 */
using System;
using System.Globalization;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;

namespace AcsCore.VapixMediaStreaming
{
    public static class VapixMjpegUrlBuilder
    {
        public static Uri GetUrl(TelvonexCamera camera, VideoConfiguration videoConfiguration)
        {
            Parameter.RequiresNotNull(camera, nameof(camera));
            Parameter.RequiresNotNull(videoConfiguration, nameof(videoConfiguration));

            var encoding = videoConfiguration.EncodingConfiguration.Encoding;

            if (encoding != Telvonex.MediaStreaming.VideoEncoding.MotionJpeg)
            {
                throw new GeneralMediaException("Video encoding must be M-JPEG. Found " + VideoEncodingConverter.ToText(encoding) + ".");
            }

            var uriBuilder = new Private.UrlQueryParts();
            // The camera parameter is one-based, so view index 0 is sent as 1.
            uriBuilder.Add(Private.MediaUrlParameters.CameraParameter, videoConfiguration.Source.VideoViewIndex + 1);
            SetFpsRequestText(uriBuilder, camera, videoConfiguration.TargetFrameRate);
            SetVideoResolutionText(uriBuilder, videoConfiguration.EncodingConfiguration.Resolution);
            SetVideoCompressionText(uriBuilder, videoConfiguration.EncodingConfiguration.Compression);

            // Generations 4 and 5 need nothing extra. A null or any other value only logs a
            // warning, and the URL is still built.
            switch (camera.FirmwareGeneration)
            {
                case 2:
                    uriBuilder.Add("showlength", Private.MediaUrlParameters.EnabledValue);
                    break;
                case 4:
                case 5:
                    break;
                case null:
                    Log.Warn("Unknown firmware version");
                    break;
                default:
                    Log.Warn("Unexpected firmware version: \"{0}\"", camera.FirmwareGeneration);
                    break;
            }

            // Scheme and port follow Schema: SchemaMode.Http uses http with HttpPort, and any
            // other mode uses https with HttpsPort. The query parts are inserted through their
            // string form.
            var uri = new Uri(
                string.Format(CultureInfo.InvariantCulture,
                    "{0}://{1}:{2}/telvonex-cgi/mjpg/video.cgi?{3}",
                    camera.Schema == SchemaMode.Http ? "http" : "https",
                    camera.Address,
                    camera.Schema == SchemaMode.Http ? camera.HttpPort : camera.HttpsPort,
                    uriBuilder
                )
            );

            return uri;
        }

        private static void SetFpsRequestText(Private.UrlQueryParts queryParts, TelvonexCamera camera, double? targetFrameRate)
        {
            // A null target rate adds no frame rate parameter at all.
            if (targetFrameRate.HasValue)
            {
                var fps = GetFps(targetFrameRate.Value, camera);
                SetFpsRequestText(queryParts, camera, fps);
            }
        }

        private static void SetFpsRequestText(Private.UrlQueryParts queryParts, TelvonexCamera camera, int fps)
        {
            // Generation 2 uses the req_fps name; every other case, including null, uses the newer
            // frame rate parameter.
            switch (camera.FirmwareGeneration)
            {
                case 2:
                    queryParts.Add("req_fps", fps); // Pre 4.x framerate parameter
                    break;
                case 4:
                case 5:
                    queryParts.Add(Private.MediaUrlParameters.FrameRateParameter, fps);
                    break;
                case null:
                    Log.Warn("Unknown firmware version");
                    queryParts.Add(Private.MediaUrlParameters.FrameRateParameter, fps);
                    break;
                default:
                    Log.Warn("Unexpected firmware version: \"{0}\"", camera.FirmwareGeneration);
                    queryParts.Add(Private.MediaUrlParameters.FrameRateParameter, fps);
                    break;
            }
        }

        private static int GetFps(double targetFrameRate, TelvonexCamera camera)
        {
            // The maximum rate is sent as 1000 to generation 2 firmware and as 0 to all others.
            if (targetFrameRate == VideoConfiguration.MaxTargetFrameRate)
            {
                return camera.FirmwareGeneration == 2 ? 1000 : 0;
            }

            // Positive rates round up, so 12.5 becomes 13; zero, negative and NaN rates fall
            // through to the exception.
            if (targetFrameRate > 0)
            {
                return (int)Math.Ceiling(targetFrameRate);
            }

            throw new GeneralMediaException(string.Format("Invalid target frame rate requested: {0}", targetFrameRate));
        }

        private static void SetVideoResolutionText(Private.UrlQueryParts queryParts, string resolution)
        {
            // A null or empty resolution leaves the parameter out.
            if (!string.IsNullOrEmpty(resolution))
            {
                queryParts.Add(Private.MediaUrlParameters.ResolutionParameter, resolution);
            }
        }

        private static void SetVideoCompressionText(Private.UrlQueryParts queryParts, int? compression)
        {
            // A compression of 0 is still sent; only null is skipped.
            if (compression.HasValue)
            {
                queryParts.Add(Private.MediaUrlParameters.CompressionParameter, compression.Value);
            }
        }
    }
}
