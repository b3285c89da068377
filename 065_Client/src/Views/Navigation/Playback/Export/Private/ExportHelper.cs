/*
 * Turns a recording chosen for export, and its camera, into the attribute objects written with the
 * exported file. GetExportAttributes is the main entry point. It gathers the camera's identity, a
 * tilt code, a trigger name, the UTC start and end, lens and transform data and optional notes
 * into one TelvonexExportAttributes, calling the other helpers for the derived values.
 * GetAsfSignatureAttributes stands apart and wraps a signature string only when one is given.
 */
using AcsCore.AsfExport;
using Telvonex.Core.Contracts;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.TimeLine;
using CA.Core.Text;
using Client.Recording.Export;

namespace Client.Views.Navigation.Playback.Export.Private
{
    internal static class ExportHelper
    {
        public static TelvonexExportAttributes GetExportAttributes(ExportRecordingViewModel recording, Settings.IRecordingUserSettings recordingUserSettings)
        {
            CameraModel camera = recording.RecordingModel.Camera;
            DewarpAttributes dewarpAttributes = GetDewarpAttributes(camera);
            // Event types other than the five mapped ones give an empty trigger name rather than
            // an error.
            string triggerName = GetTriggerNameAttribute(recording.EventModel.EventType);

            // The dewarp flag needs both SupportsDewarp and lens parameters, so a camera that
            // supports dewarping but has no parameters is exported as not dewarpable. Notes are
            // passed only when the user setting includes them and are null otherwise.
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
                recordingUserSettings.IncludeNotesInExport ? recording.Notes : null);
        }

        public static DewarpAttributes GetDewarpAttributes(CameraModel camera)
        {
            // With no lens parameters, dewarping is reported off and all three distortion values
            // are 0.0, whatever SupportsDewarp says.
            return camera.Capabilities.LensParameters != null
                ? new DewarpAttributes(
                    camera.Capabilities.SupportsDewarp,
                    camera.Capabilities.LensParameters.RadialDistortionX,
                    camera.Capabilities.LensParameters.RadialDistortionY,
                    camera.Capabilities.LensParameters.RadialDistortionZ)
                : new DewarpAttributes(false, 0.0, 0.0, 0.0);
        }

        public static uint GetTiltOrientation(CameraModel cameraModel)
        {
            // Wall maps to 1 while Straight maps to 2, so the codes do not follow the enum's
            // order. Any value outside the four cases fails through Asserter instead of returning
            // a code.
            switch (cameraModel.Capabilities.TiltOrientation)
            {
                case WindowsClientApi.Video.Cameras.TiltOrientationType.Unknown: return 0u;
                case WindowsClientApi.Video.Cameras.TiltOrientationType.Straight: return 2u;
                case WindowsClientApi.Video.Cameras.TiltOrientationType.Hanging: return 3u;
                case WindowsClientApi.Video.Cameras.TiltOrientationType.Wall: return 1u;
                default: throw Asserter.FailException(Txt.I($"Unrecognized tile orientation: {cameraModel.Capabilities.TiltOrientation}"));
            }
        }

        public static AsfDigitalSignatureAttributes GetAsfSignatureAttributes(string signature)
        {
            // A null signature yields null instead of an attributes object, so callers must handle
            // an unsigned export.
            if (signature != null)
            {
                return new AsfDigitalSignatureAttributes(signature);
            }

            return null;
        }

        private static string GetTriggerNameAttribute(EventType eventType)
        {
            switch (eventType)
            {
                case EventType.Continuous: return "ACS_Continuous";
                case EventType.External: return "ACS_External";
                case EventType.Manual: return "ACS_Manual";
                case EventType.Motion: return "ACS_MotionDetection";
                case EventType.FailOver: return "ACS_Failover";
                default: return string.Empty;
            }
        }
    }
}
