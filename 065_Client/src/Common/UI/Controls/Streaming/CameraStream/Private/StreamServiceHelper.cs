/*
 * Static helpers for starting and maintaining a camera stream. They decide whether a graph event
 * calls for a reconnect and turn a session's settings into the media engine's video transform
 * configuration. They also pick the transform or overlay entry whose time range covers a given
 * moment, map quality levels to requested levels, and check whether a camera can be streamed,
 * logging the reason and returning a localized message. The session overload of
 * GetVideoTransformConfiguration feeds the transform overload, and VerifyNetworkStatus and
 * IsValidNetworkStatus judge the same network statuses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaEngine.Dewarp;
using Telvonex.MediaEngine.Dewarp.Data;
using Telvonex.MediaEngine.Redaction;
using Telvonex.MediaEngine.Stitching;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Client.Common.Cameras.Data;
using Client.Common.MediaStreaming;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.CameraInstallation;
using TiltOrientationType = WindowsClientApi.Video.Cameras.TiltOrientationType;

namespace Client.Common.UI.Controls.Streaming.CameraStream.Private
{
    internal static class StreamServiceHelper
    {
        /// <summary>
        /// Only the engine's two stream-failure codes (DirectShow EC_ERRORABORT and EC_STREAM_ERROR_STOPPED) trigger a reconnect. Every other graph event,
        /// including unknown codes, returns false.
        /// </summary>
        public static bool ShouldReconnect(GraphEventCode code)
        {
            return code switch
            {
                GraphEventCode.ErrorAbort or GraphEventCode.StreamErrorStopped => true,
                _ => false
            };
        }

        public static VideoTransformConfiguration GetVideoTransformConfiguration(StreamSession session)
        {
            // Precedence: disallowed transformations give none, and redaction replaces any dewarp
            // or stitching. Otherwise the session's transform is used, together with the retained
            // dewarp PTZ state, or null when no PTZ state is retained.
            if (!session.AllowVideoTransformations)
            {
                return VideoTransformConfiguration.NoVideoTransform;
            }

            return session.UseRedaction
                ? new VideoTransformConfiguration(new RedactionConfiguration(true))
                : GetVideoTransformConfiguration(session.VideoTransform, session.RetainedPtzState?.DewarpPtzState);
        }

        public static VideoTransformConfiguration GetVideoTransformConfiguration(VideoTransform videoTransform, DewarpPtzState dewarpPtzState = null)
        {
            if (videoTransform is VideoDewarpTransform videoDewarpTransform)
            {
                // ToTiltOrientation throws ArgumentOutOfRangeException for tilt types other than
                // Desk, Ceiling and Wall, so such a transform throws instead of falling back; a
                // zero orientation skips dewarping.
                TiltOrientation tiltOrientation = ToTiltOrientation(videoDewarpTransform.TiltOrientationType);
                if (tiltOrientation != 0)
                {
                    // The optical center Y is truncated to an integer before doubling, so 540.7
                    // gives a divisor of 1080, and all three distortion components are divided by
                    // it.
                    int distortionDivisor = (int)videoDewarpTransform.OpticalCenterY * 2;
                    Vector3D radialDistortion = new Vector3D(videoDewarpTransform.RadialDistortionX, videoDewarpTransform.RadialDistortionY, videoDewarpTransform.RadialDistortionZ) / distortionDivisor;
                    return new VideoTransformConfiguration(new DewarpConfiguration(tiltOrientation, radialDistortion, true, dewarpPtzState));
                }
            }

            if (videoTransform is VideoStitchingTransform videoStitchingTransform)
            {
                return new VideoTransformConfiguration(new StitcherConfiguration(videoStitchingTransform.RawTransformTable));
            }

            // Any other transform type, a null transform, or a dewarp with zero orientation ends
            // here.
            return VideoTransformConfiguration.NoVideoTransform;
        }

        public static VideoTransform TryGetVideoTransform(IReadOnlyList<VideoTransform> videoTransforms, DateTime time)
        {
            if (videoTransforms == null)
            {
                return null;
            }

            // Both ends of a range are inclusive. When ranges overlap, the first entry in list
            // order wins; no match gives null, as a null list does.
            return videoTransforms.Where((VideoTransform t) => time >= t.StartTime && time <= t.EndTime).ToList().FirstOrDefault();
        }

        public static bool IsRemovableOverlayEnabled(IReadOnlyList<RemovableOverlayEnabledDto> removableOverlayEnabledDtos, DateTime time)
        {
            if (removableOverlayEnabledDtos == null)
            {
                return false;
            }

            // Ranges are inclusive here too; the result is true when any entry covers the time and
            // false for no match or a null list.
            return removableOverlayEnabledDtos.Any((RemovableOverlayEnabledDto t) => time >= t.StartTime && time <= t.EndTime);
        }

        public static RequestedQualityLevel ConvertToRequestedQualityLevel(QualityLevel qualityLevel)
        {
            // Maximum maps to HighestAvailable and Color to External; any other value fails
            // through Asserter.FailException.
            return qualityLevel switch
            {
                QualityLevel.Maximum => RequestedQualityLevel.HighestAvailable,
                QualityLevel.High => RequestedQualityLevel.High,
                QualityLevel.Medium => RequestedQualityLevel.Medium,
                QualityLevel.Low => RequestedQualityLevel.Low,
                QualityLevel.Color => RequestedQualityLevel.External,
                _ => throw Asserter.FailException(),
            };
        }

        public static bool IsCameraAccessible(CameraModel camera, StreamSession session, out string message)
        {
            // Checks run in this order and the first failure sets the message; a null camera is
            // logged with a null name and address.
            if (camera == null || camera.IsRemoved || camera.ServerId == ServerId.Empty)
            {
                Log.Info("Camera not found, unable to stream video: {0}-{1}", camera?.Name, camera?.Device.DisplayAddress);
                message = Resources.Camera_Not_Found;
                return false;
            }

            // A session with a recording model is accepted before the enabled and maintenance
            // checks, so recorded video stays reachable for disabled cameras or cameras in
            // maintenance; on success the message is null.
            if (session.RecordingModel != null)
            {
                message = null;
                return true;
            }

            if (!camera.IsEnabled)
            {
                Log.Info("Camera disabled, unable to stream video: {0}-{1}", camera.Name, camera.Device.DisplayAddress);
                message = Resources.CameraVideoControl_Disabled;
                return false;
            }

            if (camera.Device.MaintenanceStatus == MaintenanceStatus.InMaintenance)
            {
                Log.Info("Camera is in maintenance, unable to stream video: {0}-{1}", camera.Name, camera.Device.DisplayAddress);
                message = Resources.CameraVideoControl_Maintenance;
                return false;
            }

            message = null;
            return true;
        }

        public static string VerifyNetworkStatus(CameraModel camera)
        {
            // Logs and returns a localized reason for the nine statuses that block streaming, or
            // an empty string for any other status; camera and camera.Device must not be null.
            switch (camera.Device.NetworkStatus)
            {
                case NetworkStatus.WrongCredentials:
                    Log.Info("Authentication failed, unable to stream video: {0}-{1}", camera.Name, camera.Device.DisplayAddress);
                    return Resources.Device_StatusDescription_CredentialsMismatch;
                case NetworkStatus.AuthDigestError:
                    Log.Info("Authentication failed, unable to stream video: {0}-{1}", camera.Name, camera.Device.DisplayAddress);
                    return Resources.Device_StatusDescription_DigestError;
                // Handshake, NoHttps and CertificateError all report the untrusted certificate
                // message.
                case NetworkStatus.Handshake:
                case NetworkStatus.NoHttps:
                case NetworkStatus.CertificateError:
                    Log.Info("Certificate validation failed, unable to stream video: {0}-{1}", camera.Name, camera.Device.DisplayAddress);
                    return Resources.Device_HttpsCertificateNotTrusted;
                case NetworkStatus.Unreachable:
                    Log.Info("Cannot reach camera, unable to stream video: {0}-{1}", camera.Name, camera.Device.DisplayAddress);
                    return Resources.CameraVideoControl_Disconnected;
                case NetworkStatus.HostEmpty:
                    Log.Info("Cannot reach server, unable to stream video: {0}-{1}", camera.Name, camera.Device.DisplayAddress);
                    return Resources.CameraVideoControl_MissingServer;
                case NetworkStatus.IncorrectPrivileges:
                    Log.Info("Cannot reach camera, unable to stream video: {0}-{1}", camera.Name, camera.Device.DisplayAddress);
                    return Resources.CameraVideoControl_RequiresRootSetup;
                case NetworkStatus.BruteForceProtectionTriggered:
                    Log.Info("Cannot reach camera, unable to stream video: {0}-{1}", camera.Name, camera.Device.DisplayAddress);
                    return Resources.BruteForceProtectionTriggered_Status;
                default:
                    return string.Empty;
            }
        }

        public static bool IsValidNetworkStatus(CameraModel camera)
        {
            // Lists the same nine statuses that VerifyNetworkStatus reports; a status added to one
            // switch but not the other makes the two disagree.
            return camera.Device.NetworkStatus switch
            {
                NetworkStatus.WrongCredentials or
                NetworkStatus.Unreachable or
                NetworkStatus.Handshake or
                NetworkStatus.NoHttps or
                NetworkStatus.CertificateError or
                NetworkStatus.AuthDigestError or
                NetworkStatus.HostEmpty or
                NetworkStatus.IncorrectPrivileges or
                NetworkStatus.BruteForceProtectionTriggered => false,
                _ => true,
            };
        }

        private static TiltOrientation ToTiltOrientation(TiltOrientationType tiltOrientationType)
        {
            // Only Desk, Ceiling and Wall are mapped; any other value throws.
            return tiltOrientationType switch
            {
                TiltOrientationType.Desk => TiltOrientation.Desk,
                TiltOrientationType.Ceiling => TiltOrientation.Ceiling,
                TiltOrientationType.Wall => TiltOrientation.Wall,
                _ => throw new ArgumentOutOfRangeException("tiltOrientationType"),
            };
        }
    }
}
