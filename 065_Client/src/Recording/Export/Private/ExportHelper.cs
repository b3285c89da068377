/*
 * Static helpers that turn a recording selected for export, and its camera, into the attribute
 * objects passed to the ASF export. GetExportAttributes gathers camera identity, mounting
 * orientation, trigger name, the UTC time range and lens dewarp data into one
 * TelvonexExportAttributes. The other public helpers build the dewarp and signature pieces on
 * their own.
 */
using AcsCore.AsfExport;
using Telvonex.Core.Contracts;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.TimeLine;
using CA.Core.Text;
using WindowsClientApi.Video.Cameras;

namespace Client.Recording.Export.Private
{
    internal static class ExportHelper
    {
        public static TelvonexExportAttributes GetExportAttributes(ExportRecordingViewModel recording)
        {
            var camera = recording.RecordingModel.Camera;
            var dewarpAttributes = GetDewarpAttributes(camera);

            var triggerName = GetTriggerNameAttribute(recording.EventModel.EventType);

            // Dewarp is flagged only when the camera both supports it and reports lens parameters.
            // Start and end are converted to UTC, and the video view token is passed as null when
            // the camera has no video view.
            return new TelvonexExportAttributes(
                camera.VideoView?.Token,
                camera.Device.MacAddress,
                camera.Name,
                GetTiltOrientation(camera),
                triggerName,
                recording.Start.ToUniversalTime(),
                recording.End.ToUniversalTime(),
                camera.Capabilities.SupportsDewarp && camera.Capabilities.LensParameters != null,
                dewarpAttributes.NormalizedLensParameters,
                camera.Capabilities?.TransformTable?.RawTransformTable,
                null, // the notes go to the export's note file
                true);
        }

        public static DewarpAttributes GetDewarpAttributes(CameraModel camera)
        {
            // Without lens parameters, the result reports dewarp as unsupported with all three
            // radial distortion values at zero, even if the camera claims dewarp support.
            return camera.Capabilities.LensParameters != null
                ? new DewarpAttributes(
                    camera.Capabilities.SupportsDewarp,
                    camera.Capabilities.LensParameters.RadialDistortionX,
                    camera.Capabilities.LensParameters.RadialDistortionY,
                    camera.Capabilities.LensParameters.RadialDistortionZ)
                : new DewarpAttributes(false, 0, 0, 0);
        }

        public static uint GetTiltOrientation(CameraModel cameraModel)
        {
            // The numeric codes are those of DewarpAttributes.AmcTiltOrientation (the file player's order).
            switch (cameraModel.Capabilities.TiltOrientation)
            {
                case TiltOrientationType.NotApplicable:
                    return (uint)DewarpAttributes.AmcTiltOrientation.Undefined;
                case TiltOrientationType.Ceiling:
                    return (uint)DewarpAttributes.AmcTiltOrientation.Ceiling;
                case TiltOrientationType.Desk:
                    return (uint)DewarpAttributes.AmcTiltOrientation.Desk;
                case TiltOrientationType.Wall:
                    return (uint)DewarpAttributes.AmcTiltOrientation.Wall;
            }

            // Any TiltOrientationType value not matched above ends here as a failure exception
            // instead of a numeric code.
            throw Asserter.FailException(Txt.I($"Unrecognized tile orientation: {cameraModel.Capabilities.TiltOrientation}"));
        }

        /// <summary>
        /// A null signature is passed through as null, so an unsigned export gets no signature
        /// attributes; any other string, including an empty one, is wrapped.
        /// </summary>
        public static AsfDigitalSignatureAttributes GetAsfSignatureAttributes(string signature)
        {
            if (signature == null)
            {
                return null;
            }

            return new AsfDigitalSignatureAttributes(signature);
        }

        private static string GetTriggerNameAttribute(EventType eventType)
        {
            switch (eventType)
            {
                case EventType.Continuous:
                    return "ACS_Continuous";
                case EventType.External:
                    return "ACS_External";
                case EventType.Manual:
                    return "ACS_Manual";
                case EventType.Motion:
                    return "ACS_MotionDetection";
                case EventType.FailOver:
                    return "ACS_Failover";
                // Event types without a mapping give an empty trigger name rather than an error,
                // unlike the tilt orientation lookup.
                default:
                    return string.Empty;
            }
        }
    }
}
