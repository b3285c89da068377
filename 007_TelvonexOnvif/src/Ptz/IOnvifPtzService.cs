/*
 * Declares the asynchronous PTZ contract: it discovers nodes, configurations and auxiliary
 * commands, manages presets, and moves a camera absolutely, relatively or continuously until
 * stopped. Unlike the media service, most calls here take the media ProfileId first and the device
 * near the end. Parameter order needs care when adding members or calling them.
 */
using Telvonex.Onvif.Api;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Onvif.Media;

namespace Telvonex.Onvif.Ptz
{
    public interface IOnvifPtzService
    {
        /// <summary>
        /// Each entry is a string array rather than a single command string.
        /// </summary>
        Task<IReadOnlyList<string[]>> GetAuxiliaryCommandsAsync(
            OnvifDevice device,
            CancellationToken ct);

        Task<IReadOnlyList<Node>> GetNodesAsync(OnvifDevice device,CancellationToken ct);
    
        Task<Node> GetNodeAsync(NodeId nodeId, OnvifDevice device, CancellationToken ct);

        Task<IReadOnlyList<PtzConfiguration>> GetConfigurationsAsync(
            OnvifDevice device,
            CancellationToken ct);

        Task<IReadOnlyList<Preset>> GetPresetsAsync(Media.ProfileId profileId, OnvifDevice device, CancellationToken ct);
    
        Task SendAuxiliaryCommandAsync(Media.ProfileId profileId, string auxiliaryData, OnvifDevice device, CancellationToken ct);
        
        /// <summary>
        /// The device returns the PresetId. Callers keep it for GoToPresetAsync and
        /// RemovePresetAsync.
        /// </summary>
        Task<PresetId> SetPresetAsync(Media.ProfileId profileId, OnvifDevice device, string presetName, CancellationToken ct);
        
        Task RemovePresetAsync(Media.ProfileId profileId, OnvifDevice device, PresetId presetId, CancellationToken ct);
        
        Task GoToPresetAsync(Media.ProfileId profileId, PresetId presetId, Speed speed, OnvifDevice device, CancellationToken ct);

        Task GoToHomePositionAsync(Media.ProfileId profileId, Speed speed, OnvifDevice device, CancellationToken ct);      

        Task AbsoluteMoveAsync(
            Media.ProfileId profileId,
            Telvonex.Onvif.Api.PTZVector position,
            Telvonex.Onvif.Api.PTZSpeed speed, 
            OnvifDevice device, 
            CancellationToken ct);

        /// <summary>
        /// Unlike AbsoluteMoveAsync, this takes raw floats and a coordinate-system string but no
        /// profile. The string can be one of the PTZSpaceUris constants.
        /// </summary>
        Task PrepareAbsoluteMoveAsync(
            string coordinateSystem,
            float posX,
            float posY,
            float posZoom,
            float speedPanTilt,
            float speedZoom,
            OnvifDevice device, CancellationToken ct);
        Task RelativeMoveAsync(
            Media.ProfileId profileId,
            Vector translation, 
            Speed speed,
            OnvifDevice device,
            CancellationToken ct);   
        
        /// <summary>
        /// The timeout is passed as a string and is not parsed into a TimeSpan here.
        /// </summary>
        Task ContinuousMoveAsync(
            Media.ProfileId profileId,
            Speed velocity,
            string timeout,
            OnvifDevice device,
            CancellationToken ct);
        
        /// <summary>
        /// The two flags choose which motions to halt, pan/tilt and zoom, independently.
        /// </summary>
        Task StopAsync(
            Media.ProfileId profileId,
            bool panTilt,
            bool zoom,
            OnvifDevice device,
            CancellationToken ct);
    }
}
