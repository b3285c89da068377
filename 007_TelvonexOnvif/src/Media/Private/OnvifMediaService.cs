/*
 * Wraps the ONVIF Media web service for a device and turns its SOAP responses into the library's
 * own profile, source, encoder, capability and stream types. Requests first resolve the device's
 * Media endpoint through the URL service, then run one proxy call inside onvif.CallAsync. Most
 * methods catch OnvifResponseException and pass it to ThrowIfSpecializedOnvifMediaError, which
 * reads the SOAP fault code chain and throws a typed exception for a missing profile, unsupported
 * audio, an unsupported action or the profile limit; faults it does not recognise are rethrown
 * unchanged. Audio queries also turn ActionNotSupportedException into AudioNotSupportedException
 * and return empty lists where video queries raise an error. The class keeps no state beyond its
 * two injected services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Onvif.Api;
using Telvonex.Onvif.Api.MediaServices;
using Telvonex.Onvif.Common.ServiceCommunication;
using Telvonex.Onvif.Devices;
using Telvonex.Onvif.Ptz;

namespace Telvonex.Onvif.Media.Private
{
    internal class OnvifMediaService : IOnvifMediaService
    {
        /// <summary>
        /// Generic invoker for the Media service contract. Each CallAsync gets the device, a
        /// delegate that runs against the service proxy, the endpoint URL and the token, and passes
        /// back the delegate's result where there is one.
        /// </summary>
        private readonly IOnvifService<Telvonex.Onvif.Api.MediaServices.Media> onvif;
        /// <summary>
        /// Resolves per-device endpoint URLs. This class only ever asks it for ServiceType.Media,
        /// through GetServiceUrlAsync.
        /// </summary>
        private readonly IOnvifUrlService onvifUrlService;

        public OnvifMediaService(IOnvifService<Telvonex.Onvif.Api.MediaServices.Media> onvif, IOnvifUrlService onvifUrlService)
        {
            this.onvif = onvif;
            this.onvifUrlService = onvifUrlService;
        }

        #region IOnvifMediaService Members
        /// <summary>
        /// Attaches an audio encoder configuration to a profile. The endpoint URL is awaited while
        /// the arguments are evaluated, so the lookup finishes before CallAsync is entered. It sits
        /// inside the try, so an OnvifResponseException thrown by the lookup would also be mapped.
        /// A null profileId or configurationId throws when the delegate reads its Token.
        /// </summary>
        public async Task AddAudioEncoderConfigurationAsync(OnvifDevice device, ProfileId profileId, AudioEncoderConfigurationId configurationId, CancellationToken ct)
        {
            try
            {
                await onvif.CallAsync(device, service =>
                {
                    Log.Debug("AddAudioEncoderConfiguration {0}", device);
                    service.AddAudioEncoderConfiguration(profileId.Token, configurationId.Token);
                },
                await GetServiceUrlAsync(device, ct), ct);
            }
            catch (OnvifResponseException onvifResponseException)
            {
                // Throws a typed exception when the fault matches a known code. If it returns
                // normally, the bare throw below rethrows the original exception with its stack
                // trace kept.
                ThrowIfSpecializedOnvifMediaError(onvifResponseException);
                throw;
            }
        }

        /// <summary>
        /// Detaches the audio encoder configuration from the profile. Only the profile token is
        /// sent. The flow is the same as the add methods: endpoint lookup, one proxy call, then
        /// fault mapping followed by a rethrow.
        /// </summary>
        public async Task RemoveAudioEncoderConfigurationAsync(OnvifDevice device, ProfileId profileId, CancellationToken ct)
        {
            try
            {
                await onvif.CallAsync(device, service =>
                {
                    Log.Debug("RemoveAudioEncoderConfiguration {0}", device);
                    service.RemoveAudioEncoderConfiguration(profileId.Token);
                },
                await GetServiceUrlAsync(device, ct), ct);
            }
            catch (OnvifResponseException onvifResponseException)
            {
                ThrowIfSpecializedOnvifMediaError(onvifResponseException);
                throw;
            }
        }

        /// <summary>
        /// Attaches an audio source configuration to the profile. Faults go through the same
        /// mapping as the other profile edits, so a missing profile surfaces as NoProfileException.
        /// </summary>
        public async Task AddAudioSourceConfigurationAsync(OnvifDevice device, ProfileId profileId, AudioSourceConfigurationId configurationId, CancellationToken ct)
        {
            try
            {
                await onvif.CallAsync(device, service =>
                {
                    Log.Debug("AddAudioSourceConfiguration {0}", device);
                    service.AddAudioSourceConfiguration(profileId.Token, configurationId.Token);
                },
                await GetServiceUrlAsync(device, ct), ct);
            }
            catch (OnvifResponseException onvifResponseException)
            {
                ThrowIfSpecializedOnvifMediaError(onvifResponseException);
                throw;
            }
        }

        /// <summary>
        /// Detaches the audio source configuration from the profile, identified by the profile
        /// token alone.
        /// </summary>
        public async Task RemoveAudioSourceConfigurationAsync(OnvifDevice device, ProfileId profileId, CancellationToken ct)
        {
            try
            {
                await onvif.CallAsync(device, service =>
                {
                    Log.Debug("RemoveAudioSourceConfiguration {0}", device);
                    service.RemoveAudioSourceConfiguration(profileId.Token);
                },
                await GetServiceUrlAsync(device, ct), ct);
            }
            catch (OnvifResponseException onvifResponseException)
            {
                ThrowIfSpecializedOnvifMediaError(onvifResponseException);
                throw;
            }
        }

        /// <summary>
        /// Lists the audio encoder configurations that the device reports as usable with the
        /// profile. A null Configurations array gives an empty sequence rather than an error, so
        /// callers must read empty as "none compatible" and not as a failure.
        /// </summary>
        public async Task<IEnumerable<AudioEncoderConfigurationInfo>> GetCompatibleAudioEncoderConfigurationsAsync(OnvifDevice device, ProfileId profileId, CancellationToken ct)
        {
            try
            {
                var response = await onvif.CallAsync(device, service =>
                {
                    Log.Debug("GetCompatibleAudioEncoderConfigurations {0}", device);
                    return service.GetCompatibleAudioEncoderConfigurations(new GetCompatibleAudioEncoderConfigurationsRequest(profileId.Token));
                },
                await GetServiceUrlAsync(device, ct), ct);
                return response.Configurations == null ? Array.Empty<AudioEncoderConfigurationInfo>() : response.Configurations.Convert(x => x.ToInfo());
            }
            catch (OnvifResponseException onvifResponseException)
            {
                // This nested try turns an ActionNotSupportedException raised by the mapper into
                // AudioNotSupportedException wrapping the original fault. Callers of audio queries
                // therefore see one exception type for "no audio". NoProfileException and
                // MaxNumberOfProfilesReachedException pass out unchanged.
                try
                {
                    ThrowIfSpecializedOnvifMediaError(onvifResponseException);
                }
                catch (ActionNotSupportedException)
                {
                    throw new AudioNotSupportedException(onvifResponseException);
                }
                // Reached only when no known fault code matched.
                throw;
            }
        }


        /// <summary>
        /// Lists the audio source configurations compatible with the profile. It uses the same
        /// empty-on-null rule and the same conversion of unsupported actions into
        /// AudioNotSupportedException as the encoder variant above.
        /// </summary>
        public async Task<IEnumerable<AudioSourceConfiguration>> GetCompatibleAudioSourceConfigurationsAsync(OnvifDevice device, ProfileId profileId, CancellationToken ct)
        {
            try
            {
                var response = await onvif.CallAsync(device, service =>
                {
                    Log.Debug("GetCompatibleAudioSourceConfigurations {0}", device);
                    return service.GetCompatibleAudioSourceConfigurations(new GetCompatibleAudioSourceConfigurationsRequest(profileId.Token));
                },
                await GetServiceUrlAsync(device, ct), ct);
                return response.Configurations == null ? 
                    Array.Empty<AudioSourceConfiguration>() : 
                    response.Configurations.Convert(x => x.ToAudioSourceConfiguration());
            }
            catch (OnvifResponseException onvifResponseException)
            {
                try
                {
                    ThrowIfSpecializedOnvifMediaError(onvifResponseException);
                }
                catch (ActionNotSupportedException)
                {
                    throw new AudioNotSupportedException(onvifResponseException);
                }
                throw;
            }
        }

        /// <summary>
        /// Unlike the audio queries, a missing response or Configurations array counts as an error
        /// here. The OnvifResponseException thrown for it sits inside the try, so it passes through
        /// the catch and the mapper before leaving the method.
        /// </summary>
        public async Task<IReadOnlyList<VideoSourceConfiguration>> GetCompatibleVideoSourceConfigurationsAsync(OnvifDevice device, ProfileId profileId, CancellationToken ct)
        {
            try
            {
                var response = await onvif.CallAsync(device, service =>
                {
                    Log.Debug("GetCompatibleVideoSourceConfigurations {0}", device);
                    return service.GetCompatibleVideoSourceConfigurations(new GetCompatibleVideoSourceConfigurationsRequest(profileId.Token));
                },
                await GetServiceUrlAsync(device, ct), ct);

                if (response?.Configurations == null)
                {
                    throw new OnvifResponseException("Invalid compatible video source configuration response received.");
                }

                // ToList materialises the mapped items, so the returned IReadOnlyList is fixed at
                // return time and is not a lazy query over the SOAP response.
                return response.Configurations.Select(x => x.ToVideoSourceConfiguration()).ToList();
            }
            catch (OnvifResponseException onvifResponseException)
            {
                ThrowIfSpecializedOnvifMediaError(onvifResponseException);
                throw;
            }
        }

        /// <summary>
        /// Lists the video encoder configurations compatible with the profile. A null response or
        /// list throws, and faults are mapped to typed exceptions before being rethrown.
        /// </summary>
        public async Task<IReadOnlyList<VideoEncoderConfigurationInfo>> GetCompatibleVideoEncoderConfigurationsAsync(OnvifDevice device, ProfileId profileId, CancellationToken ct)
        {
            try
            {
                var response = await onvif.CallAsync(device, service =>
                {
                    Log.Debug("GetCompatibleVideoEncoderConfigurations {0}, {1}", device, profileId);
                    return service.GetCompatibleVideoEncoderConfigurations(new GetCompatibleVideoEncoderConfigurationsRequest(profileId.Token));
                },
                await GetServiceUrlAsync(device, ct), ct);

                if (response?.Configurations == null)
                {
                    throw new OnvifResponseException("Invalid compatible video encoder configuration response received.");
                }

                return response.Configurations.Select(x => x.ToInfo()).ToList();
            }
            catch (OnvifResponseException onvifResponseException)
            {
                ThrowIfSpecializedOnvifMediaError(onvifResponseException);
                throw;
            }
        }

        /// <summary>
        /// Lists the device's video sources. There is no try/catch here, so device faults leave as
        /// plain OnvifResponseException and not as NoProfile or ActionNotSupported exceptions.
        /// </summary>
        public async Task<IReadOnlyList<VideoSourceId>> GetVideoSourcesAsync(OnvifDevice device, CancellationToken ct)
        {
            var response = await onvif.CallAsync(device, service =>
            {
                Log.Debug("GetVideoSources {0}", device);
                return service.GetVideoSources(new GetVideoSourcesRequest());
            },
            await GetServiceUrlAsync(device, ct), ct);

            // The null-conditional also covers a null response object, which becomes the same
            // error as a missing list.
            if (response?.VideoSources == null)
            {
                throw new OnvifResponseException("Invalid video sources response received.");
            }

            return response.VideoSources.Select(x => x.ToVideoSource()).ToList();
        }

        /// <summary>
        /// Fetches one video source configuration by its token. A null response is the only case
        /// checked, and faults are not mapped.
        /// </summary>
        public async Task<VideoSourceConfiguration> GetVideoSourceConfigurationAsync(OnvifDevice device, VideoSourceConfigurationId id, 
            CancellationToken ct)
        {
            var response = await onvif.CallAsync(device, service =>
            {
                Log.Debug("GetVideoSourceConfiguration {0}", device);
                return service.GetVideoSourceConfiguration(id.Token);
            },
            await GetServiceUrlAsync(device, ct), ct);

            if (response == null)
            {
                throw new OnvifResponseException("Invalid video sources configuration response received.");
            }

            return response.ToVideoSourceConfiguration();
        }

        /// <summary>
        /// Lists every video source configuration on the device. A null response or list throws
        /// OnvifResponseException, and device faults propagate unmapped.
        /// </summary>
        public async Task<IReadOnlyList<VideoSourceConfiguration>> GetVideoSourceConfigurationsAsync(OnvifDevice device, CancellationToken ct)
        {
            var response = await onvif.CallAsync(device, service =>
            {
                Log.Debug("GetVideoSourceConfigurations {0}", device);
                return service.GetVideoSourceConfigurations(new GetVideoSourceConfigurationsRequest());
            },
            await GetServiceUrlAsync(device, ct), ct);

            if (response?.Configurations == null)
            {
                throw new OnvifResponseException("Invalid video sources configurations response received.");
            }

            return response.Configurations.Select(x => x.ToVideoSourceConfiguration()).ToList();
        }

        /// <summary>
        /// Requests the options for one video source configuration. Null is passed as the second
        /// argument, so the request names only the configuration token. Faults are not mapped.
        /// </summary>
        public async Task<VideoSourceConfigurationOptions> GetVideoSourceConfigurationOptionsAsync(
            OnvifDevice device, VideoSourceConfigurationId configurationId, CancellationToken ct)
        {
            var response = await onvif.CallAsync(device, service =>
            {
                Log.Debug("GetVideoSourceConfigurationOptions {0}, {1}", device, configurationId);
                return service.GetVideoSourceConfigurationOptions(configurationId.Token, null);
            },
            await GetServiceUrlAsync(device, ct), ct);
            return response.ToVideoSourceConfigurationOptions();
        }

        /// <summary>
        /// Lists the audio sources. A null AudioSources array yields an empty list, and an
        /// ActionNotSupported fault becomes AudioNotSupportedException as in the other audio
        /// queries.
        /// </summary>
        public async Task<IReadOnlyList<AudioSourceId>> GetAudioSourcesAsync(OnvifDevice device, CancellationToken ct)
        {
            try
            {
                var response = await onvif.CallAsync(device, service =>
                {
                    Log.Debug("GetAudioSources {0}", device);
                    return service.GetAudioSources(new GetAudioSourcesRequest());
                },
                await GetServiceUrlAsync(device, ct), ct);
                return response.AudioSources == null ? Array.Empty<AudioSourceId>() : response.AudioSources.Convert(x => x.ToAudioSource());
            }
            catch (OnvifResponseException onvifResponseException)
            {
                try
                {
                    ThrowIfSpecializedOnvifMediaError(onvifResponseException);
                }
                catch (ActionNotSupportedException)
                {
                    throw new AudioNotSupportedException(onvifResponseException);
                }
                throw;
            }
        }

        /// <summary>
        /// Lists all audio source configurations. The rules match the compatible-source query:
        /// empty on null, and unsupported actions reported as AudioNotSupportedException.
        /// </summary>
        public async Task<IEnumerable<AudioSourceConfiguration>> GetAudioSourceConfigurationsAsync(OnvifDevice device, CancellationToken ct)
        {
            try
            {
                var response = await onvif.CallAsync(device, service =>
                {
                    Log.Debug("GetAudioSourceConfigurations {0}", device);
                    return service.GetAudioSourceConfigurations(new GetAudioSourceConfigurationsRequest());
                },
                await GetServiceUrlAsync(device, ct), ct);
                return response.Configurations == null ?
                    Array.Empty<AudioSourceConfiguration>() :
                    response.Configurations.Convert(x => x.ToAudioSourceConfiguration());
            }
            catch (OnvifResponseException onvifResponseException)
            {
                try
                {
                    ThrowIfSpecializedOnvifMediaError(onvifResponseException);
                }
                catch (ActionNotSupportedException)
                {
                    throw new AudioNotSupportedException(onvifResponseException);
                }
                throw;
            }
        }

        /// <summary>
        /// Differs from the other audio queries in two ways: a missing list throws, and
        /// ActionNotSupportedException is not converted. A device rejecting this call with a plain
        /// ActionNotSupported fault surfaces as ActionNotSupportedException, while an
        /// AudioNotSupported fault still maps to AudioNotSupportedException.
        /// </summary>
        public async Task<IReadOnlyList<AudioOutputId>> GetAudioOutputsAsync(OnvifDevice device, CancellationToken ct)
        {
            try
            {
                var response = await onvif.CallAsync(device, service =>
                {
                    Log.Debug("GetAudioOutputs {0}", device);
                    return service.GetAudioOutputs(new GetAudioOutputsRequest());
                },
                await GetServiceUrlAsync(device, ct), ct);

                if (response?.AudioOutputs == null)
                {
                    throw new OnvifResponseException("Invalid audio outputs response received.");
                }
                return response.AudioOutputs.Select(x => x.ToAudioOutputId()).ToList();
            }
            catch (OnvifResponseException onvifResponseException)
            {
                ThrowIfSpecializedOnvifMediaError(onvifResponseException);
                throw;
            }
        }

        /// <summary>
        /// Asks for the device's general encoder options by passing a null configuration id, which
        /// InternalGetVideoEncoderOptionsAsync sends as a null token.
        /// </summary>
        public async Task<VideoEncoderOptions> GetVideoEncoderOptionsAsync(OnvifDevice device,
            CancellationToken ct)
        {
            return await InternalGetVideoEncoderOptionsAsync(device, null, ct);
        }

        /// <summary>
        /// Asks for the options of one specific encoder configuration, passing its id through to
        /// the shared helper.
        /// </summary>
        public async Task<VideoEncoderOptions> GetVideoEncoderOptionsAsync(OnvifDevice device,
            VideoEncoderConfigurationId configurationId, CancellationToken ct)
        {
            return await InternalGetVideoEncoderOptionsAsync(device, configurationId, ct);
        }

        /// <summary>
        /// Lists all audio encoder configurations as an IReadOnlyList. A null list gives an empty
        /// result, and unsupported actions become AudioNotSupportedException.
        /// </summary>
        public async Task<IReadOnlyList<AudioEncoderConfigurationInfo>> GetAudioEncoderConfigurationInfosAsync(OnvifDevice device, CancellationToken ct)
        {
            try
            {
                var response = await onvif.CallAsync(device, service =>
                {
                    Log.Debug("GetAudioEncoderConfigurations {0}", device);
                    return service.GetAudioEncoderConfigurations(new GetAudioEncoderConfigurationsRequest());
                },
                await GetServiceUrlAsync(device, ct), ct);
                // The cast gives both branches of the conditional the same type, because an array
                // and a List have no common type without it.
                return response.Configurations == null ?
                    (IReadOnlyList<AudioEncoderConfigurationInfo>)Array.Empty<AudioEncoderConfigurationInfo>() :
                    response.Configurations.Select(x => x.ToInfo()).ToList();
            }
            catch (OnvifResponseException onvifResponseException)
            {
                try
                {
                    ThrowIfSpecializedOnvifMediaError(onvifResponseException);
                }
                catch (ActionNotSupportedException)
                {
                    throw new AudioNotSupportedException(onvifResponseException);
                }
                throw;
            }
        }

        /// <summary>
        /// Lists the video encoder configurations. A null Configurations list throws, and faults
        /// reach the caller unmapped as OnvifResponseException.
        /// </summary>
        public async Task<IReadOnlyList<VideoEncoderConfigurationInfo>> GetVideoEncoderConfigurationInfosAsync(OnvifDevice device,
            CancellationToken ct)
        {
            var response = await onvif.CallAsync(device, service =>
            {
                Log.Debug("GetVideoEncoderConfigurations {0}", device);
                return service.GetVideoEncoderConfigurations(new GetVideoEncoderConfigurationsRequest());
            },
            await GetServiceUrlAsync(device, ct), ct);

            if (response.Configurations == null)
            {
                throw new OnvifResponseException("Unable to retrieve video encoder configuration");
            }

            return response.Configurations.Select(x => x.ToInfo()).ToList();
        }

        /// <summary>
        /// Fetches one video encoder configuration by token and converts it. There is no fault
        /// mapping.
        /// </summary>
        public async Task<VideoEncoderConfiguration> GetVideoEncoderConfigurationAsync(OnvifDevice device,
            VideoEncoderConfigurationId id, CancellationToken ct)
        {
            var response = await onvif.CallAsync(device, service =>
            {
                Log.Debug("GetVideoEncoderConfiguration {0}, {1}", device, id);
                return service.GetVideoEncoderConfiguration(id.Token);
            },
            await GetServiceUrlAsync(device, ct), ct);
            return response.ToVideoEncoderConfiguration();
        }

        /// <summary>
        /// Converts the library configuration into the API type before anything else. A conversion
        /// failure is therefore thrown before the endpoint lookup or any request.
        /// </summary>
        public async Task SetVideoEncoderConfigurationAsync(OnvifDevice device,
            VideoEncoderConfigurationId id,
            VideoEncoderConfiguration configuration, CancellationToken ct)
        {
            var encoderConfiguration = id.ToApiVideoEncoderConfiguration(configuration);

            await onvif.CallAsync(device, service =>
            {
                Log.Debug("SetVideoEncoderConfiguration {0}, {1}", device, id);
                // The true argument is the ONVIF ForcePersistence flag, which asks the device to
                // keep the change across reboots.
                service.SetVideoEncoderConfiguration(encoderConfiguration, true);
            },
            await GetServiceUrlAsync(device, ct), ct);
        }

        /// <summary>
        /// Same order as the encoder setter: convert to the API type first, then look up the
        /// endpoint, then send. Faults are not mapped.
        /// </summary>
        public async Task SetVideoSourceConfigurationAsync(
            OnvifDevice device,
            VideoSourceConfigurationId id,
            VideoSourceConfiguration configuration, CancellationToken ct)
        {
            var videoSourceConfiguration = id.ToApiVideoSourceConfiguration(configuration);

            await onvif.CallAsync(device, service =>
            {
                Log.Debug("SetVideoSourceConfiguration {0}, {1}", device, id);
                // True is the ForcePersistence flag here as well.
                service.SetVideoSourceConfiguration(videoSourceConfiguration, true);
            },
            await GetServiceUrlAsync(device, ct), ct);
        }

        /// <summary>
        /// Maps an OnvifResponseException to a typed exception by its SOAP fault codes. It returns
        /// normally when nothing matches, so every caller follows it with a bare throw. The order
        /// of checks matters: an AudioNotSupported fault carries ActionNotSupported as its first
        /// subcode, so testing ActionNotSupported first would report it as
        /// ActionNotSupportedException. For example, Sender/ActionNotSupported/AudioNotSupported
        /// matches the second check, while Receiver/ActionNotSupported matches only the third.
        /// </summary>
        public static void ThrowIfSpecializedOnvifMediaError(OnvifResponseException e)
        {
            if (IsNoProfileError(e))
            {
                throw new NoProfileException(e);
            }

            if (IsAudioNotSupportedError(e))
            {
                throw new AudioNotSupportedException(e);
            }

            if (IsActionNotSupportedError(e))
            {
                throw new ActionNotSupportedException(e);
            }

            // MaxNumberOfProfilesReachedException is built without the original exception, so the
            // fault details are not carried on.
            if (IsMaxNumberOfProfilesReached(e))
            {
                throw new MaxNumberOfProfilesReachedException();
            }
        }

        /// <summary>
        /// Fetches one profile. A NoProfile fault becomes NoProfileException wrapping the fault;
        /// unlike the stream URI path, the profile id is not attached.
        /// </summary>
        public async Task<OnvifProfile> GetProfileAsync(OnvifDevice device, ProfileId profileId, CancellationToken ct)
        {
            try
            {
                var response = await onvif.CallAsync(device, service =>
                {
                    Log.Debug("GetProfile {0}, {1}", device, profileId);
                    return service.GetProfile(profileId.Token);
                },
                await GetServiceUrlAsync(device, ct), ct);
                return response.ToProfile();
            }
            catch (OnvifResponseException onvifResponseException)
            {
                ThrowIfSpecializedOnvifMediaError(onvifResponseException);
                throw;
            }
        }

        /// <summary>
        /// Lists all profiles. A null response or Profiles list gives an empty list, and faults are
        /// not mapped.
        /// </summary>
        public async Task<IReadOnlyList<OnvifProfile>> GetProfilesAsync(OnvifDevice device, CancellationToken ct)
        {
            var response = await onvif.CallAsync(device, service =>
            {
                Log.Debug("GetProfiles {0}", device);
                return service.GetProfiles(new GetProfilesRequest());
            },
            await GetServiceUrlAsync(device, ct), ct);
            return response?.Profiles == null
                ? (IReadOnlyList<OnvifProfile>)Array.Empty<OnvifProfile>()
                : response.Profiles.Select(x => x.ToProfile()).ToList();
        }

        /// <summary>
        /// Creates a profile on the device. Reaching the device's profile limit surfaces as
        /// MaxNumberOfProfilesReachedException.
        /// </summary>
        public async Task CreateProfileAsync(OnvifDevice device,
            ProfileId profileId, CancellationToken ct)
        {
            try
            {
                await onvif.CallAsync(device, service =>
                {
                    Log.Debug("CreateProfile {0}, {1}", device, profileId);
                    // The profile token is passed as both the name argument and the token
                    // argument.
                    service.CreateProfile(profileId.Token, profileId.Token);
                },
                await GetServiceUrlAsync(device, ct), ct);
            }
            catch (OnvifResponseException onvifResponseException)
            {
                ThrowIfSpecializedOnvifMediaError(onvifResponseException);
                throw;
            }
        }

        /// <summary>
        /// Deletes the profile by token. A NoProfile fault becomes NoProfileException.
        /// </summary>
        public async Task DeleteProfileAsync(OnvifDevice device,
            ProfileId profileId, CancellationToken ct)
        {
            try
            {
                await onvif.CallAsync(device, service =>
                {
                    Log.Debug("DeleteProfile {0}, {1}", device, profileId);
                    service.DeleteProfile(profileId.Token);
                },
                await GetServiceUrlAsync(device, ct), ct);
            }
            catch (OnvifResponseException onvifResponseException)
            {
                ThrowIfSpecializedOnvifMediaError(onvifResponseException);
                throw;
            }
        }

        /// <summary>
        /// Attaches a video source configuration to the profile. The log entry includes both tokens
        /// to help trace which pairing a fault refers to.
        /// </summary>
        public async Task AddVideoSourceConfigurationToProfileAsync(OnvifDevice device,
            ProfileId profileId, VideoSourceConfigurationId videoSourceConfigurationId, CancellationToken ct)
        {
            try
            {
                await onvif.CallAsync(device, service =>
                {
                    Log.Debug("AddVideoSourceConfiguration {0}, {1}, {2}", device, profileId, videoSourceConfigurationId.Token);
                    service.AddVideoSourceConfiguration(profileId.Token, videoSourceConfigurationId.Token);
                },
                await GetServiceUrlAsync(device, ct), ct);
            }
            catch (OnvifResponseException onvifResponseException)
            {
                ThrowIfSpecializedOnvifMediaError(onvifResponseException);
                throw;
            }
        }
        
        /// <summary>
        /// Sends the same AddAudioSourceConfiguration request as AddAudioSourceConfigurationAsync.
        /// The only difference is that the configuration token is also logged.
        /// </summary>
        public async Task AddAudioSourceToProfileAsync(
            OnvifDevice device,
            ProfileId profileId,
            AudioSourceConfigurationId audioSource,
            CancellationToken ct)
        {
            try
            {
                await onvif.CallAsync(device, service =>
                {
                    Log.Debug("AddAudioSourceConfiguration {0}, {1}, {2}", device, profileId, audioSource.Token);
                    service.AddAudioSourceConfiguration(profileId.Token, audioSource.Token);
                },
                    await GetServiceUrlAsync(device, ct), ct);
            }
            catch (OnvifResponseException onvifResponseException)
            {
                ThrowIfSpecializedOnvifMediaError(onvifResponseException);
                throw;
            }
        }

        /// <summary>
        /// Attaches a video encoder configuration to the profile. Faults are mapped the same way as
        /// the other profile edits.
        /// </summary>
        public async Task AddVideoEncoderConfigurationToProfileAsync(OnvifDevice device,
            ProfileId profileId, VideoEncoderConfigurationId encoderId, CancellationToken ct)
        {
            try
            {
                await onvif.CallAsync(device, service =>
                {
                    Log.Debug("AddVideoEncoderConfiguration {0}, {1}, {2}", device, profileId, encoderId.Token);
                    service.AddVideoEncoderConfiguration(profileId.Token, encoderId.Token);
                },
                await GetServiceUrlAsync(device, ct), ct);
            }
            catch (OnvifResponseException onvifResponseException)
            {
                ThrowIfSpecializedOnvifMediaError(onvifResponseException);
                throw;
            }
        }

        /// <summary>
        /// Detaches the video encoder configuration from the profile, identified by the profile
        /// token alone.
        /// </summary>
        public async Task RemoveVideoEncoderConfigurationAsync(OnvifDevice device,
            ProfileId profileId, CancellationToken ct)
        {
            try
            {
                await onvif.CallAsync(device, service =>
                {
                    Log.Debug("RemoveVideoEncoderConfiguration {0}, {1}", device, profileId);
                    service.RemoveVideoEncoderConfiguration(profileId.Token);
                },
                await GetServiceUrlAsync(device, ct), ct);
            }
            catch (OnvifResponseException onvifResponseException)
            {
                ThrowIfSpecializedOnvifMediaError(onvifResponseException);
                throw;
            }
        }
        /// <summary>
        /// Sends the same AddAudioEncoderConfiguration request as
        /// AddAudioEncoderConfigurationAsync, and also logs the tokens.
        /// </summary>
        public async Task AddAudioEncoderToProfileAsync(
            OnvifDevice device,
            ProfileId profileId,
            AudioEncoderConfigurationId encoderId,
            CancellationToken ct)
        {
            try
            {
                await onvif.CallAsync(device, service =>
                {
                    Log.Debug("AddAudioEncoderConfiguration {0}, {1}, {2}", device, profileId, encoderId.Token);
                    service.AddAudioEncoderConfiguration(profileId.Token, encoderId.Token);
                },
                    await GetServiceUrlAsync(device, ct), ct);
            }
            catch (OnvifResponseException onvifResponseException)
            {
                ThrowIfSpecializedOnvifMediaError(onvifResponseException);
                throw;
            }
        }

        /// <summary>
        /// Asks how many encoder instances the device guarantees for the video source
        /// configuration. The proxy returns the total and fills jpeg, h264 and mpeg4 through out
        /// parameters.
        /// </summary>
        public async Task<GuaranteedStreams> GetGuaranteedStreamsAsync(OnvifDevice device,
            VideoSourceConfigurationId videoSourceId, CancellationToken ct)
        {
            try
            {
                return await onvif.CallAsync(device, service =>
                {
                    var totalNumberOfEncoders = service.GetGuaranteedNumberOfVideoEncoderInstances(
                        out var jpeg,
                        out var h264,
                        out var mpeg4,
                        videoSourceId.Token);
                    // The constructor receives them in the order total, h264, jpeg, mpeg4, which
                    // differs from the order of the out parameters. Keep the names matched when
                    // editing either side.
                    return new GuaranteedStreams(totalNumberOfEncoders, h264, jpeg, mpeg4);
                },
                await GetServiceUrlAsync(device, ct), ct);
            }
            catch (OnvifResponseException onvifResponseException)
            {
                ThrowIfSpecializedOnvifMediaError(onvifResponseException);
                throw;
            }
        }

        /// <summary>
        /// Builds a StreamSetup for the transport, then asks GetStreamUriAsync for the URI. That
        /// helper already turns a NoProfile fault into NoProfileException carrying the profile id.
        /// Other faults are mapped here; the method then rejects a missing URI and fills in a
        /// missing host. An unsupported transport fails in GetStreamSetup before any request is
        /// made.
        /// </summary>
        public async Task<Uri> GetStreamUrlAsync(OnvifDevice device, ProfileId profileId, RtspTransport rtspTransport,
            CancellationToken ct)
        {
            MediaUri mediaUriResponse;
            try
            {
                var streamSetup = GetStreamSetup(rtspTransport);
                mediaUriResponse = await GetStreamUriAsync(device, profileId, streamSetup, ct);
            }
            catch (OnvifResponseException onvifResponseException)
            {
                ThrowIfSpecializedOnvifMediaError(onvifResponseException);
                throw;
            }
            // This check sits outside the try, so its exception is not passed through the mapper.
            // It also covers GetStreamUriAsync returning null when no Media URL was found.
            if (mediaUriResponse?.Uri == null)
            {
                throw new OnvifResponseException("Unable to retrieve media URI");
            }

            return GetStreamUriWithLocalAddress(mediaUriResponse.Uri);
        }

        /// <summary>
        /// A null configuration id is sent as a null token through the null-conditional. The
        /// profile id must not be null.
        /// </summary>
        public async Task AddPtzConfigurationAsync(OnvifDevice device,
            ProfileId profileId, PtzConfigurationId ptzPtzConfigurationId, CancellationToken ct)
        {
            try
            {
                await onvif.CallAsync(device, service =>
                {
                    Log.Debug("AddPTZConfiguration");
                    service.AddPTZConfiguration(profileId.Token, ptzPtzConfigurationId?.Token);
                },
                await GetServiceUrlAsync(device, ct), ct);
            }
            catch (OnvifResponseException onvifResponseException)
            {
                ThrowIfSpecializedOnvifMediaError(onvifResponseException);
                throw;
            }
        }

        /// <summary>
        /// Removes the PTZ configuration from the profile, identified by the profile token alone.
        /// </summary>
        public async Task RemovePtzConfigurationAsync(OnvifDevice device,
            ProfileId profileId, CancellationToken ct)
        {
            try
            {
                await onvif.CallAsync(device, service =>
                {
                    Log.Debug("RemovePTZConfiguration");
                    service.RemovePTZConfiguration(profileId.Token);
                },
                await GetServiceUrlAsync(device, ct), ct);
            }
            catch (OnvifResponseException onvifResponseException)
            {
                ThrowIfSpecializedOnvifMediaError(onvifResponseException);
                throw;
            }
        }

        /// <summary>
        /// Reads the Media service capabilities and converts them. Faults reach the caller
        /// unmapped.
        /// </summary>
        public async Task<ServiceCapabilities> GetServiceCapabilitiesAsync(OnvifDevice device, CancellationToken ct)
        {
            var response = await onvif.CallAsync(device, service =>
            {
                Log.Debug("GetServiceCapabilities");
                return service.GetServiceCapabilities();
            },
            await GetServiceUrlAsync(device, ct), ct);
            return response.ToServiceCapabilities();
        }


        /// <summary>
        /// Returns the snapshot MediaUri exactly as the device sent it. Unlike GetStreamUrlAsync,
        /// it neither checks for a null URI nor fills in a missing host.
        /// </summary>
        public async Task<MediaUri> GetSnapshotUriAsync(OnvifDevice device, ProfileId profileId, CancellationToken ct)
        {
            try
            {
                return await onvif.CallAsync(device, service =>
                {
                    Log.Debug("GetSnapshotUri {0}", device);
                    return service.GetSnapshotUri(profileId.Token);
                },
                await GetServiceUrlAsync(device, ct), ct);
            }
            catch (OnvifResponseException onvifResponseException)
            {
                ThrowIfSpecializedOnvifMediaError(onvifResponseException);
                throw;
            }
        }

        /// <summary>
        /// Asks the device to emit a synchronization point for the profile's streams. A NoProfile
        /// fault becomes NoProfileException.
        /// </summary>
        public async Task SetSynchronizationPointAsync(OnvifDevice device,
            ProfileId profileId, CancellationToken ct)
        {
            try
            {
                await onvif.CallAsync(device, service =>
                {
                    Log.Debug("SetSynchronizationPoint {0}, {1}", device, profileId);
                    service.SetSynchronizationPoint(profileId.Token);
                },
                await GetServiceUrlAsync(device, ct), ct);
            }
            catch (OnvifResponseException onvifResponseException)
            {
                ThrowIfSpecializedOnvifMediaError(onvifResponseException);
                throw;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Shared by both GetVideoEncoderOptionsAsync overloads. A null configuration id becomes a
        /// null token, and the second argument is always null, so the request names at most a
        /// configuration. Faults are not mapped here.
        /// </summary>
        private async Task<VideoEncoderOptions> InternalGetVideoEncoderOptionsAsync(
            OnvifDevice device,
            VideoEncoderConfigurationId configurationId,
            CancellationToken ct)
        {
            var response = await onvif.CallAsync(device,
                service =>
                {
                    Log.Debug("GetVideoEncoderConfigurationOptions {0}, {1}", device, configurationId);
                    return service.GetVideoEncoderConfigurationOptions(configurationId == null ? null : configurationId.Token, null);
                },
                await GetServiceUrlAsync(device, ct), ct);

            return response.ToVideoEncoderOptions();
        }

        /// <summary>
        /// Resolves the endpoint itself rather than inline, so it can log a warning and return null
        /// when no Media URL is known. GetStreamUrlAsync then reports that as "Unable to retrieve
        /// media URI". Only the NoProfile fault is converted here, with the profile id attached;
        /// other faults are rethrown for the caller to map.
        /// </summary>
        private async Task<MediaUri> GetStreamUriAsync(OnvifDevice device, ProfileId profileId, StreamSetup streamSetup, CancellationToken ct)
        {
            try
            {
                var mediaProfileToken = profileId.Token;
                var serviceUri = await GetServiceUrlAsync(device, ct);
                if (serviceUri == null)
                {
                    Log.Warn("Failed to retrieve service url");
                    return null;
                }
                var mediaUriResponse = await onvif.CallAsync(device, service =>
                {
                    Log.Debug("GetStreamUri {0}, {1}", device, mediaProfileToken);
                    return service.GetStreamUri(streamSetup, mediaProfileToken);
                }, serviceUri, ct);

                return mediaUriResponse;
            }
            catch (OnvifResponseException ex)
            {
                if (IsNoProfileError(ex))
                {
                    throw new NoProfileException(ex, profileId);
                }
                throw;
            }
        }

        private static Uri GetStreamUriWithLocalAddress(string mediaUriText)
        {
            // Fills in a generic address where the URI has no host
            var uriText = mediaUriText;

            // 80 and 554 are the default HTTP and RTSP ports, written out so the rebuilt URI
            // always names a port.
            if (mediaUriText.StartsWith("http:///", StringComparison.Ordinal))
            {
                uriText = "http://address:80/" + mediaUriText.Substring("http:///".Length);
            }
            else if (mediaUriText.StartsWith("rtsp:///", StringComparison.Ordinal))
            {
                uriText = "rtsp://address:554/" + mediaUriText.Substring("rtsp:///".Length);
            }

            return new Uri(uriText);
        }

        /// <summary>
        /// Always requests RTP unicast; only the transport protocol varies with the argument.
        /// </summary>
        private static StreamSetup GetStreamSetup(RtspTransport rtspTransport)
        {
            return new StreamSetup
            {
                Stream = StreamType.RTPUnicast,
                Transport = new Telvonex.Onvif.Api.Transport
                {
                    Protocol = GetTransportProtocol(rtspTransport)
                }
            };
        }

        /// <summary>
        /// Tcp maps to RTSP, that is RTP carried inside the RTSP TCP connection, and Http maps to
        /// HTTP tunnelling. Any other enum value throws the exception built by
        /// Asserter.FailException, so GetStreamUrlAsync fails before any network call.
        /// </summary>
        private static TransportProtocol GetTransportProtocol(RtspTransport rtspTransport)
        {
            switch (rtspTransport)
            {
                case RtspTransport.Tcp:
                    return TransportProtocol.RTSP;
                case RtspTransport.Http:
                    return TransportProtocol.HTTP;
                default:
                    throw Asserter.FailException("Unsupported RTSP transport: {0}", rtspTransport);
            }
        }

        /// <summary>
        /// Requires a three-level code chain, Sender / InvalidArgVal / NoProfile. Only local names
        /// are compared and namespaces are ignored. For example, Sender/InvalidArgVal/NoProfile
        /// gives true, while Receiver/InvalidArgVal/NoProfile gives false.
        /// </summary>
        private static bool IsNoProfileError(OnvifResponseException onvifResponseException)
        {
            // An exception whose inner exception is not a FaultException gives null here, and
            // therefore false.
            var fault = onvifResponseException.InnerException as FaultException;
            // Rejects faults with fewer than two subcode levels before any Name is read.
            if (fault?.Code?.SubCode?.SubCode == null)
            {
                return false;
            }

            return fault.Code.Name == "Sender"
                && fault.Code.SubCode.Name == "InvalidArgVal" 
                && fault.Code.SubCode.SubCode.Name == "NoProfile";
        }

        /// <summary>
        /// Every request targets the device's Media service endpoint. The lookup is repeated on
        /// each call because no URL is kept in this class.
        /// </summary>
        private Task<Uri> GetServiceUrlAsync(OnvifDevice device, CancellationToken ct)
        {
            return onvifUrlService.GetServiceUrlAsync(device, ServiceType.Media, ct);
        }

        /// <summary>
        /// Checks only the first subcode name and ignores the top-level code and any deeper
        /// subcode. It therefore also matches AudioNotSupported faults, which is why the mapper
        /// tests for audio first.
        /// </summary>
        private static bool IsActionNotSupportedError(OnvifResponseException onvifResponseException)
        {
            var fault = onvifResponseException.InnerException as FaultException;
            if (fault?.Code?.SubCode == null)
            {
                return false;
            }

            return fault.Code.SubCode.Name == "ActionNotSupported";
        }

        /// <summary>
        /// Needs two subcode levels: ActionNotSupported followed by AudioNotSupported. The
        /// top-level code name is not checked.
        /// </summary>
        private static bool IsAudioNotSupportedError(OnvifResponseException onvifResponseException)
        {
            var fault = onvifResponseException.InnerException as FaultException;
            if (fault?.Code.SubCode?.SubCode == null)
            {
                return false;
            }

            return fault.Code.SubCode.Name == "ActionNotSupported" && 
                fault.Code.SubCode.SubCode.Name == "AudioNotSupported";
        }

        /// <summary>
        /// Matches the subcode "Action" followed by "MaxNVTProfiles", ignoring the top-level code
        /// name. Faults without a second subcode level give false.
        /// </summary>
        private static bool IsMaxNumberOfProfilesReached(OnvifResponseException onvifResponseException)
        {
            var fault = onvifResponseException.InnerException as FaultException;
            if (fault?.Code.SubCode?.SubCode == null)
            {
                return false;
            }

            return fault.Code.SubCode.Name == "Action" &&
                fault.Code.SubCode.SubCode.Name == "MaxNVTProfiles";
        }
        #endregion
    }
}
