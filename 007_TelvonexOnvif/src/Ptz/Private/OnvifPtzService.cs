/*
 * Wraps a device's ONVIF PTZ web service: each public method first resolves the device's PTZ
 * service URL, then has the shared ONVIF caller run a delegate against the PTZ client at that URL,
 * converting between internal and API types through ApiConverter. The URL is awaited while the
 * arguments are built, so it is resolved before the call starts and before the delegate's debug
 * log runs. SetPresetAsync re-reads the preset list to confirm the preset was stored.
 * PrepareAbsoluteMoveAsync gets a profile from the media service, sets the coordinate space URIs
 * and hands the move to AbsoluteMoveAsync. Faults are handled in two places: GetNodesAsync returns
 * null on a SOAP fault, and GetPresetsAsync maps an ActionNotSupported fault to its own exception.
 */
namespace Telvonex.Onvif.Ptz.Private
{
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Onvif.Api.PtzServices;
    using Telvonex.Onvif.Common.ServiceCommunication;
    using Telvonex.Onvif.Media;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using WindowsClientApi.VideoSourceHandling.Ptz;
    using ActionNotSupportedException = Telvonex.Onvif.ActionNotSupportedException;
    using ApiConverter = Telvonex.Onvif.Ptz.ApiConverter;

    internal class OnvifPtzService : IOnvifPtzService
    {
        private readonly IOnvifService<PTZ> onvif;
        private readonly Devices.IOnvifUrlService onvifUrlService;
        private readonly Media.IOnvifMediaService onvifMediaService;

        public OnvifPtzService(
            IOnvifService<PTZ> onvif,
            Devices.IOnvifUrlService onvifUrlService,
            Media.IOnvifMediaService onvifMediaService)
        {
            this.onvif = onvif;
            this.onvifUrlService = onvifUrlService;
            this.onvifMediaService = onvifMediaService;
        }

        /// <inheritdoc />
        public async Task<IReadOnlyList<string[]>> GetAuxiliaryCommandsAsync(
            OnvifDevice device, CancellationToken ct)
        {
            // Auxiliary commands come from the same GetNodes response that GetNodesAsync uses, but
            // here a fault is not caught and reaches the caller.
            var getNodesResponse = await this.onvif.CallAsync(
                device, ptz =>
                {
                    Log.Debug("GetAuxiliaryCommandsAsync {0}", device);

                    return ptz.GetNodes(new GetNodesRequest());
                },
                await this.GetServiceUrlAsync(device, ct), ct);

            return ApiConverter.ToPtzAuxiliaryCommands(getNodesResponse);
        }

        /// <inheritdoc />
        public async Task<IReadOnlyList<Node>> GetNodesAsync(OnvifDevice device, CancellationToken ct)
        {
            // Only FaultException is caught, and it becomes null rather than an empty list, so
            // callers must check for null; other exceptions still propagate.
            try
            {
                var getNodesResponse = await this.onvif.CallAsync(
                    device, ptz =>
                    {
                        Log.Debug("GetNodesAsync {0}", device);

                        return ptz.GetNodes(new GetNodesRequest());
                    },
                    await this.GetServiceUrlAsync(device, ct), ct);

                return ApiConverter.ToPtzInfos(getNodesResponse);
            }
            catch (FaultException exception)
            {
                Log.Warn("Exception from GetNodes: {0}", exception);
                return null;
            }
        }

        /// <inheritdoc />
        public async Task<Node> GetNodeAsync(NodeId nodeId, OnvifDevice device, CancellationToken ct)
        {
            var getNodesResponse = await this.onvif.CallAsync(
                device, ptz =>
                {
                    Log.Debug("GetNodeAsync {0}", device);

                    // Only the node's token is sent; the device looks the node up by it.
                    return ptz.GetNode(nodeId.Token);
                },
                await this.GetServiceUrlAsync(device, ct), ct);

            return ApiConverter.ToPtzInfo(getNodesResponse);
        }

        /// <inheritdoc />
        public async Task<IReadOnlyList<PtzConfiguration>> GetConfigurationsAsync(
            OnvifDevice device, CancellationToken ct)
        {
            var getConfigurationsResponse = await this.onvif.CallAsync(
                device, ptz =>
                {
                    Log.Debug("GetConfigurationsAsync {0}", device);

                    return ptz.GetConfigurations(new GetConfigurationsRequest());
                },
                await this.GetServiceUrlAsync(device, ct), ct);

            return ApiConverter.ToPtzConfigurations(getConfigurationsResponse);
        }

        /// <inheritdoc />
        public async Task<IReadOnlyList<Preset>> GetPresetsAsync(
            ProfileId profileId, OnvifDevice device, CancellationToken ct)
        {
            // Arguments are checked before any URL lookup or network traffic.
            Parameter.RequiresNotNull(profileId);
            Parameter.RequiresNotNull(device);

            GetPresetsResponse getPresetsResponse;
            try
            {
                getPresetsResponse = await this.onvif.CallAsync(
                    device, service =>
                    {
                        Log.Debug("GetPresetsAsync {0}", device);
                        return service.GetPresets(new GetPresetsRequest(profileId.Token));
                    },
                    await this.GetServiceUrlAsync(device, ct), ct);
            }
            catch (OnvifResponseException e)
            {
                // Throws ActionNotSupportedException when the fault matches; otherwise returns,
                // and the bare throw rethrows the original exception with its stack intact.
                ThrowIfSpecializedOnvifError(e);
                throw;
            }

            return ApiConverter.ToPresets(getPresetsResponse);
        }

        /// <inheritdoc />
        public async Task<PresetId> SetPresetAsync(
            ProfileId profileId, OnvifDevice device, string presetName, CancellationToken ct)
        {
            Parameter.RequiresNotNull(profileId);
            Parameter.RequiresNotNull(device);

            var presetId = await this.onvif.CallAsync(
                device, service =>
                {
                    Log.Debug("SetPresetAsync {0}", device);

                    // Starts as null; the device fills it through the ref parameter with the token
                    // it assigned to the new preset.
                    string token = null;

                    service.SetPreset(profileId.Token, presetName, ref token);

                    return new PresetId(token);
                },
                await this.GetServiceUrlAsync(device, ct), ct);

            // The device's reply alone is not trusted: the presets are listed again and one must
            // carry the requested name. Both sides are trimmed and compared ordinally, so " Gate "
            // matches a stored "Gate" but "gate" does not. If no preset matches, PtzException is
            // thrown even though SetPreset returned.
            var added = (await this.GetPresetsAsync(profileId, device, ct)).ToList()
                .Any(p => p.Name.Trim().Equals(presetName.Trim(), StringComparison.Ordinal));

            if (!added)
            {
                throw new PtzException();
            }

            // The id comes from the token SetPreset returned, not from the verifying list.
            return presetId;
        }

        /// <inheritdoc />
        public async Task RemovePresetAsync(
            ProfileId profileId, OnvifDevice device, PresetId presetId, CancellationToken ct)
        {
            Parameter.RequiresNotNull(profileId);
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(presetId);

            // Unlike SetPresetAsync, removal is not checked afterwards; success means only that
            // the call did not throw.
            await this.onvif.CallAsync(
                device, service =>
                {
                    Log.Debug("RemovePresetAsync {0}", device);

                    service.RemovePreset(profileId.Token, presetId.Token);
                },
                await this.GetServiceUrlAsync(device, ct), ct);

        }

        /// <inheritdoc />
        public async Task SendAuxiliaryCommandAsync(
            ProfileId profileId, string auxiliaryData, OnvifDevice device, CancellationToken ct)
        {
            // Nothing is validated here; auxiliaryData goes to the device exactly as given.
            await this.onvif.CallAsync(
                device, service =>
                {
                    Log.Debug("SendAuxiliaryCommandAsync {0}", device);

                    service.SendAuxiliaryCommand(profileId.Token, auxiliaryData);
                },
                await this.GetServiceUrlAsync(device, ct), ct);
        }

        /// <inheritdoc />
        public async Task GoToPresetAsync(
            ProfileId profileId, PresetId presetId, Speed speed, OnvifDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(profileId);
            Parameter.RequiresNotNull(presetId);
            Parameter.RequiresNotNull(device);

            await this.onvif.CallAsync(
                device, service =>
                {
                    Log.Debug("GoToPresetAsync {0}", device);

                    // The internal Speed is converted to the API speed type on every call.
                    service.GotoPreset(profileId.Token, presetId.Token, ApiConverter.ToPtzSpeed(speed));
                },
                await this.GetServiceUrlAsync(device, ct), ct);
        }

        /// <inheritdoc />
        public async Task GoToHomePositionAsync(
            ProfileId profileId, Speed speed, OnvifDevice device, CancellationToken ct)
        {
            // Only device is checked up front; profileId is first used inside the delegate.
            Parameter.RequiresNotNull(device);

            await this.onvif.CallAsync(
                device, service =>
                {
                    Log.Debug("GoToHomePositionAsync {0}", device);

                    service.GotoHomePosition(profileId.Token, ApiConverter.ToPtzSpeed(speed));
                },
                await this.GetServiceUrlAsync(device, ct), ct);
        }

        /// <inheritdoc />
        public async Task AbsoluteMoveAsync(
            ProfileId profileId, Api.PTZVector position, Api.PTZSpeed speed,
            OnvifDevice device, CancellationToken ct)
        {
            // Position and speed are already API types and are passed on unchanged, so their
            // coordinate space URIs must be set by the caller, as PrepareAbsoluteMoveAsync does.
            await this.onvif.CallAsync(device, service =>
            {
                Log.Debug("AbsoluteMoveAsync {0}", device);

                service.AbsoluteMove(profileId.Token, position, speed);
            }, await this.GetServiceUrlAsync(device, ct), ct);
        }

        /// <inheritdoc />
        public async Task PrepareAbsoluteMoveAsync(string coordinateSystem, float posX, float posY,
            float posZoom, float speedPanTilt, float speedZoom, OnvifDevice device, CancellationToken ct)
        {
            // Profiles are fetched before anything else, because the profile that receives the
            // move must be chosen from them.
            var profiles = await this.onvifMediaService.GetProfilesAsync(device, ct);

            // The single pan-tilt speed fills both components; for example, speedPanTilt 0.5 with
            // speedZoom 0.2 gives pan-tilt (0.5, 0.5) and zoom 0.2.
            var velocity = ApiConverter.ToPtzSpeed(new Speed(new Vector2D(speedPanTilt, speedPanTilt), speedZoom));
            var targetPosition = ApiConverter.ToPtzVector(new Vector(new Vector2D(posX, posY), posZoom));

            // The comparison is case-sensitive, so only the exact value "Spherical" selects the
            // degrees space; any other value, "spherical" included, falls back to the generic
            // position space.
            targetPosition.PanTilt.space = coordinateSystem.Equals("Spherical", StringComparison.InvariantCulture)
                ? "http://www.onvif.org/ver10/tptz/PanTiltSpaces/SphericalPositionSpaceDegrees"
                : "http://www.onvif.org/ver10/tptz/PanTiltSpaces/PositionGenericSpace";
            // These assignments expect the converters to return non-null PanTilt and Zoom parts,
            // since they are set with no null checks.
            targetPosition.Zoom.space = "http://www.onvif.org/ver10/tptz/ZoomSpaces/PositionGenericSpace";
            velocity.PanTilt.space = "http://www.onvif.org/ver10/tptz/PanTiltSpaces/GenericSpeedSpace";
            velocity.Zoom.space = "http://www.onvif.org/ver10/tptz/ZoomSpaces/ZoomGenericSpeedSpace";

            // With an empty profile list the method returns without sending anything or logging.
            if (profiles.Count != 0)
            {
                // The first profile that has a PTZ configuration is used; if none has one, no move
                // is sent.
                var profile = profiles.FirstOrDefault(x => x.PtzConfiguration != null);
                if (profile == null)
                {
                    return;
                }
                // Only the x components are logged; the tilt speed is the same as the pan speed.
                Log.Info(
                    "Sending Absolute PTZ Move coordinates: " +
                    "Pan to {0}, Tilt to {1}, Zoom to {2}, Pan-Tilt Speed to {3}, Zoom Speed to {4}",
                    targetPosition.PanTilt.x,
                    targetPosition.PanTilt.y,
                    targetPosition.Zoom.x,
                    velocity.PanTilt.x,
                    velocity.Zoom.x);

                // Delegates to AbsoluteMoveAsync, which resolves the PTZ service URL and sends the
                // prepared vector and speed.
                await this.AbsoluteMoveAsync(profile?.ProfileId, targetPosition, velocity, device, ct);
            }
        }

        /// <inheritdoc />
        public async Task RelativeMoveAsync(
            ProfileId profileId, Vector translation, Speed speed, OnvifDevice device, CancellationToken ct)
        {
            await this.onvif.CallAsync(device, service =>
            {
                Log.Debug("RelativeMoveAsync {0}", device);

                // No space URIs are set here, so translation and speed use whatever spaces the
                // converters produce.
                service.RelativeMove(profileId.Token, ApiConverter.ToPtzVector(translation), ApiConverter.ToPtzSpeed(speed));
            }, await this.GetServiceUrlAsync(device, ct), ct);
        }

        /// <inheritdoc />
        public async Task ContinuousMoveAsync(
            ProfileId profileId, Speed velocity, string timeout, OnvifDevice device, CancellationToken ct)
        {
            // Continuous moves need velocity spaces instead of position spaces, so the converted
            // speed's spaces are overwritten below.
            var ptzSpeed = ApiConverter.ToPtzSpeed(velocity);

            // Each part is null-checked because a speed may leave out pan-tilt or zoom; for
            // example, a zoom-only velocity leaves PanTilt null and only Zoom gets a space.
            if (ptzSpeed.PanTilt != null)
            {
                ptzSpeed.PanTilt.space = "http://www.onvif.org/ver10/tptz/PanTiltSpaces/VelocityGenericSpace";
            }

            if (ptzSpeed.Zoom != null)
            {
                ptzSpeed.Zoom.space = "http://www.onvif.org/ver10/tptz/ZoomSpaces/VelocityGenericSpace";
            }

            await this.onvif.CallAsync(device, service =>
            {
                Log.Debug("ContinuousMoveAsync {0}", device);

                // The timeout string is not parsed; it is sent as given for the device to
                // interpret.
                return service.ContinuousMove(new ContinuousMoveRequest(profileId.Token, ptzSpeed, timeout));
            }, await this.GetServiceUrlAsync(device, ct), ct);
        }

        /// <inheritdoc />
        public async Task StopAsync(ProfileId profileId, bool panTilt, bool zoom,  OnvifDevice device, CancellationToken ct)
        {
            await this.onvif.CallAsync(device, service =>
            {
                Log.Debug("StopAsync {0}", device);

                // The two flags choose which motions stop, pan-tilt, zoom, or both.
                service.Stop(profileId.Token, panTilt, zoom);
            }, await this.GetServiceUrlAsync(device, ct), ct);
        }

        /// <summary>
        /// Every public method calls this per request, asking the URL service for the Ptz service
        /// endpoint.
        /// </summary>
        private Task<Uri> GetServiceUrlAsync(OnvifDevice device, CancellationToken ct)
        {
            return this.onvifUrlService.GetServiceUrlAsync(device, Devices.ServiceType.Ptz, ct);
        }
        /// <summary>
        /// Returns normally when the error is not a recognised one, so the caller's own throw
        /// rethrows the original exception.
        /// </summary>
        private static void ThrowIfSpecializedOnvifError(OnvifResponseException e)
        {
            if (IsActionNotSupportedError(e))
            {
                throw new ActionNotSupportedException(e);
            }
        }

        /// <summary>
        /// Recognises the fault only when the inner exception is a FaultException whose subcode
        /// name is exactly "ActionNotSupported". The subcode namespace is ignored, and a missing
        /// code or subcode gives false through the null-conditional operators.
        /// </summary>
        private static bool IsActionNotSupportedError(OnvifResponseException onvifResponseException)
        {
            if (onvifResponseException.InnerException is FaultException faultException)
            {

                return faultException.Code?.SubCode?.Name == "ActionNotSupported";
            }
            return false;
        }
    }
}
