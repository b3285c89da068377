/*
 * Implements the PTZ-control part: listing preset names, moving to a preset and sending raw PTZ
 * commands. Each call passes the PTZ-control toggle and uses AssertPtzAccess, which checks that
 * the camera supports PTZ and that the caller has PTZ access.
 */
using System;
using System.Linq;
using System.Threading;
using Telvonex.CameraStationApi.WebServiceFacades.Common;
using Telvonex.CameraStationApi.WebServiceFacades.Error;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using CA.Core;
using CA.Core.FeatureToggling;
using CA.Core.Threading;
using Server.Video.CameraCore;
using Server.Video.CameraCore.Private.Adapters.Persistence;
using Server.Video.Ptz.Private.Adapters.Persistence;
using Server.Video.Ptz;
using Server.Common.LogHandling.AnyRole;
using CA.Core.Text;

namespace Telvonex.CameraStationApi.WebServiceFacades.CameraStation
{
    using CameraStation = Telvonex.CameraStationApi.CameraStation;

    public partial class CameraStationService
    {
        public virtual CameraStation.GetPresetsResponse GetPresets(CameraStation.GetPresetsRequest request)
        {
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationPtzControlEnabled, nameof(GetPresets));

            using (var session = database.Legacy.BeginReadSession())
            {
                var cameraId = request.SourceToken.TryParseInt();
                if (cameraId == null)
                {
                    throw CameraStationFaultException.InvalidCameraToken("Camera token string was in wrong format.");
                }

                PtzInformation ptzInfo;
                try
                {
                    // PTZ properties are read before the access check, so a camera without
                    // properties reports InvalidSourceConfiguration even to users without PTZ
                    // access.
                    ptzInfo = ptzService.Value.GetPropertiesAsync((CameraId) cameraId).Result;
                }
                catch (AggregateException)
                {
                    throw CameraStationFaultException.InvalidSourceConfiguration(Txt.I($"No PTZ properties for {(CameraId) cameraId}"));
                }
                AssertPtzAccess(session, cameraId.Value);

                // Null presets are an error, while an empty list returns an empty response.
                if (ptzInfo.Presets == null)
                {
                    throw CameraStationFaultException.InvalidSourceConfiguration(Txt.I($"No presets available for {(CameraId) cameraId}"));
                }

                return new CameraStation.GetPresetsResponse(ptzInfo.Presets.Select(p => p.Name).ToArray());
            }
        }

        public virtual void GotoPreset(string SourceToken, string Preset)
        {
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationPtzControlEnabled, nameof(GotoPreset));

            CameraId cameraId;
            using (var session = database.Legacy.BeginReadSession())
            {
                // The session is closed before the camera moves, so the database is not held open
                // during the device call.
                var camera = GetCameraVO(session, SourceToken);
                cameraId = (CameraId) camera.Id;
                AssertPtzAccess(session, camera.Id);
            }

            try
            {
                // GetAwaiter().GetResult() rethrows the VAPIX exception itself, so it can be
                // caught by type directly.
                PtzService.GoToPresetAsync(cameraId, Preset, CancellationToken.None).GetAwaiter().GetResult();
            }
            catch (Telvonex.Net.Vapix.VapixApiException e)
            {
                throw CameraStationFaultException.InternalDeviceError("PTZ command not successful. Fault message: " + e.Message);
            }
        }

        /// <summary>
        /// Works like SetPtzControlOperation, except that the device call runs inside the read
        /// session and non-VAPIX errors are rethrown unwrapped.
        /// </summary>
        public virtual string SetPtzOperation(string SourceToken, string PtzCommand)
        {
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationPtzControlEnabled, nameof(SetPtzOperation));

            using (var session = database.Legacy.BeginReadSession())
            {
                var cameraId = GetCameraVO(session, SourceToken).Id;
                AssertPtzAccess(session, cameraId);

                string result;
                try
                {
                    result = PtzService.SendPtzCommandAsync(cameraId, PtzCommand, CancellationToken.None).Result;
                }
                catch (AggregateException a)
                {
                    if (a.InnerException is Telvonex.Net.Vapix.VapixApiException)
                    {
                        throw CameraStationFaultException.InternalDeviceError(
                        "PTZ command not successful. Fault message: " + a.InnerException.Message);
                    }
                    throw a.InnerException.PreserveStackTrace();
                }
                return result;
            }
        }
    }
}
