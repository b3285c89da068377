/*
 * Declares the asynchronous media contract for a device: audio and video sources, encoder and
 * source configurations, media profiles that bind those pieces together, stream and snapshot URIs,
 * and PTZ attachment. Every call takes the target OnvifDevice first and a CancellationToken last.
 * A typical flow creates or picks a profile, lists configurations compatible with it, attaches
 * chosen ones by id, and then asks for a stream URL for that profile. The enums at the end supply
 * the transport, codec, rotation and MPEG-4 profile choices these calls and their data types use.
 */
using Telvonex.Onvif.Api;
using Telvonex.Onvif.Ptz;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Onvif.Media
{
    public interface IOnvifMediaService
    {
        /// <summary>
        /// Adding takes the configuration id, but the matching remove below takes only the profile.
        /// A caller can therefore detach without knowing which configuration was attached.
        /// </summary>
        Task AddAudioEncoderConfigurationAsync(
            OnvifDevice device, 
            ProfileId profileId, 
            AudioEncoderConfigurationId configurationId, 
            CancellationToken ct);     
        
        Task RemoveAudioEncoderConfigurationAsync(
            OnvifDevice device, 
            ProfileId profileId, 
            CancellationToken ct);
        
        Task AddAudioSourceConfigurationAsync(
            OnvifDevice device, 
            ProfileId profileId, 
            AudioSourceConfigurationId configurationId, 
            CancellationToken ct);

        Task RemoveAudioSourceConfigurationAsync(
            OnvifDevice device, 
            ProfileId profileId, 
            CancellationToken ct);
        
        /// <summary>
        /// The compatible-configuration queries are scoped to one profile. They narrow the full
        /// lists returned by the non-profile getters further down to candidates for that profile.
        /// The audio variants return IEnumerable, while the video variants return IReadOnlyList.
        /// </summary>
        Task<IEnumerable<AudioEncoderConfigurationInfo>> GetCompatibleAudioEncoderConfigurationsAsync(
            OnvifDevice device,
            ProfileId profileId,
            CancellationToken ct);

        Task<IEnumerable<AudioSourceConfiguration>> GetCompatibleAudioSourceConfigurationsAsync(
            OnvifDevice device,
            ProfileId profileId,
            CancellationToken ct);
        
        Task<IReadOnlyList<VideoSourceConfiguration>> GetCompatibleVideoSourceConfigurationsAsync(
            OnvifDevice device,
            ProfileId profileId,
            CancellationToken ct);

        Task<IReadOnlyList<VideoEncoderConfigurationInfo>> GetCompatibleVideoEncoderConfigurationsAsync(
            OnvifDevice device,
            ProfileId profileId,
            CancellationToken ct);

        /// <summary>
        /// The source and output listings return only identifiers. Details come from the separate
        /// configuration getters.
        /// </summary>
        Task<IReadOnlyList<VideoSourceId>> GetVideoSourcesAsync(OnvifDevice device, CancellationToken ct);

        Task<VideoSourceConfiguration> GetVideoSourceConfigurationAsync(
            OnvifDevice device,
            VideoSourceConfigurationId id,
            CancellationToken ct);

        Task<IReadOnlyList<VideoSourceConfiguration>> GetVideoSourceConfigurationsAsync(OnvifDevice device, CancellationToken ct);

        Task<VideoSourceConfigurationOptions> GetVideoSourceConfigurationOptionsAsync(
            OnvifDevice device,
            VideoSourceConfigurationId configurationId,
            CancellationToken ct);

        Task<IReadOnlyList<AudioSourceId>> GetAudioSourcesAsync(OnvifDevice device, CancellationToken ct);
        Task<IEnumerable<AudioSourceConfiguration>> GetAudioSourceConfigurationsAsync(OnvifDevice device, CancellationToken ct);

        Task<IReadOnlyList<AudioOutputId>> GetAudioOutputsAsync(OnvifDevice device, CancellationToken ct);

        /// <summary>
        /// GetVideoEncoderOptionsAsync has two overloads. This one takes no configuration id. The
        /// next one narrows the options to a single encoder configuration.
        /// </summary>
        Task<VideoEncoderOptions> GetVideoEncoderOptionsAsync(
            OnvifDevice device,
            CancellationToken ct);

        Task<VideoEncoderOptions> GetVideoEncoderOptionsAsync(
            OnvifDevice device,
            VideoEncoderConfigurationId configurationId,
            CancellationToken ct);

        Task<IReadOnlyList<VideoEncoderConfigurationInfo>> GetVideoEncoderConfigurationInfosAsync(
            OnvifDevice device,
            CancellationToken ct);

        Task<IReadOnlyList<AudioEncoderConfigurationInfo>> GetAudioEncoderConfigurationInfosAsync(
            OnvifDevice device,
            CancellationToken ct);

        Task<VideoEncoderConfiguration> GetVideoEncoderConfigurationAsync(
            OnvifDevice device,
            VideoEncoderConfigurationId id,
            CancellationToken ct);

        /// <summary>
        /// Writing needs both the id and the full configuration object. Callers usually fetch the
        /// current value with GetVideoEncoderConfigurationAsync, change it, and send it back.
        /// </summary>
        Task SetVideoEncoderConfigurationAsync(
            OnvifDevice device,
            VideoEncoderConfigurationId id,
            VideoEncoderConfiguration configuration,
            CancellationToken ct);

        Task SetVideoSourceConfigurationAsync(
            OnvifDevice device, 
            VideoSourceConfigurationId id,
            VideoSourceConfiguration configuration,
            CancellationToken ct);

        Task<OnvifProfile> GetProfileAsync(OnvifDevice device, ProfileId profileId, CancellationToken ct);
        Task<IReadOnlyList<OnvifProfile>> GetProfilesAsync(OnvifDevice device, CancellationToken ct);

        /// <summary>
        /// The caller supplies the ProfileId for a new profile rather than receiving one back. The
        /// same id then addresses the add, remove, stream and snapshot calls.
        /// </summary>
        Task CreateProfileAsync(OnvifDevice device, ProfileId profileId, CancellationToken ct);
        Task DeleteProfileAsync(OnvifDevice device, ProfileId profileId, CancellationToken ct);
        
        /// <summary>
        /// These add methods attach configurations to an existing profile by id. For the same
        /// operation, this interface has both To-Profile names and shorter names such as
        /// AddAudioSourceConfigurationAsync.
        /// </summary>
        Task AddVideoSourceConfigurationToProfileAsync(
            OnvifDevice device, 
            ProfileId profileId, 
            VideoSourceConfigurationId videoSourceConfigurationId, 
            CancellationToken ct);
        Task AddAudioSourceToProfileAsync(
            OnvifDevice device, 
            ProfileId profileId, 
            AudioSourceConfigurationId audioSource, 
            CancellationToken ct);
        Task AddVideoEncoderConfigurationToProfileAsync(
            OnvifDevice device, 
            ProfileId profileId, 
            VideoEncoderConfigurationId encoderId, 
            CancellationToken ct);
        Task RemoveVideoEncoderConfigurationAsync(
            OnvifDevice device, 
            ProfileId profileId, 
            CancellationToken ct);
        Task AddAudioEncoderToProfileAsync(
            OnvifDevice device, 
            ProfileId profileId, 
            AudioEncoderConfigurationId encoderId, 
            CancellationToken ct);

        /// <summary>
        /// Guaranteed streams are looked up by video source configuration, not by profile.
        /// </summary>
        Task<GuaranteedStreams> GetGuaranteedStreamsAsync(
            OnvifDevice device,
            VideoSourceConfigurationId videoSourceId,
            CancellationToken ct);

        /// <summary>
        /// The same profile can yield different URLs depending on the RtspTransport chosen.
        /// </summary>
        Task<Uri> GetStreamUrlAsync(
            OnvifDevice device,
            ProfileId profileId,
            RtspTransport rtspTransport,
            CancellationToken ct);

        /// <summary>
        /// The PTZ configuration id comes from the Ptz namespace, which links media profiles to the
        /// PTZ service.
        /// </summary>
        Task AddPtzConfigurationAsync(
            OnvifDevice device, 
            ProfileId profileId, 
            Telvonex.Onvif.Ptz.PtzConfigurationId ptzPtzConfigurationId, 
            CancellationToken ct);
        
        Task RemovePtzConfigurationAsync(
            OnvifDevice device,
            ProfileId profileId,
            CancellationToken ct);
        
        Task<ServiceCapabilities> GetServiceCapabilitiesAsync(OnvifDevice device, CancellationToken ct);

        /// <summary>
        /// The snapshot call returns a MediaUri object, while GetStreamUrlAsync returns a plain
        /// Uri.
        /// </summary>
        Task<MediaUri> GetSnapshotUriAsync(
            OnvifDevice device,
            ProfileId profileId,
            CancellationToken ct);

        /// <summary>
        /// Nothing is returned. Completion of the task is the only result.
        /// </summary>
        Task SetSynchronizationPointAsync(OnvifDevice device, ProfileId profileId, CancellationToken ct);
    }

    public enum Mpeg4Profile
    {
        SimpleProfile,
        AdvancedSimpleProfile
    }

    public enum RotateMode
    {
        /// <summary>
        /// The upper-case member names mean that ToString yields "OFF", "ON" and "AUTO" exactly as
        /// written.
        /// </summary>
        OFF,
        ON,
        AUTO
    }

    public enum RtspTransport
    {
        /// <summary>
        /// The pinned values 0 and 1 keep stored or cast integers meaning the same transport even
        /// if members are reordered.
        /// </summary>
        Tcp = 0,
        Http = 1
    }

    public enum VideoEncoding
    {
        Jpeg,
        Mpeg4,
        H264,
        H265
    }
}
