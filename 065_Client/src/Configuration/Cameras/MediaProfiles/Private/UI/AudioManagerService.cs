/*
 * Collects audio manager data from every server the server information service reports, calling
 * the audio manager facade once per server. Both public methods run the same per-server loop: a
 * non-fatal failure on one server is logged as a warning and that server is skipped, so callers
 * get a partial list instead of an exception. GetAudioManagerDevicesAsync also turns each target
 * into an AudioDeviceDto tagged with its server id. Building the server id list happens outside
 * the per-server try blocks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Services.AudioManager;
using WindowsClientApi.Services.AudioManager.Dtos;

namespace Client.Configuration.Cameras.MediaProfiles.Private.UI;

[SuppressMessage("Minor Code Smell", "S4144:Methods should not have identical implementations", Justification = "This class is a wrapper for AudioManagerFacade, and the methods are intentionally similar.")]
public class AudioManagerService : IAudioManagerService
{
    private readonly IAudioManagerFacade audioManagerFacade;
    private readonly IServerInformationService serverInformationService;
    
    public AudioManagerService(IAudioManagerFacade audioManagerFacade, IServerInformationService serverInformationService)
    {
        this.audioManagerFacade = audioManagerFacade;
        this.serverInformationService = serverInformationService;
    }

    /// <summary>
    /// Fetches targets per server and projects them into device DTOs; the result is empty when
    /// there are no servers or every server fails.
    /// </summary>
    public async Task<IReadOnlyList<AudioDeviceDto>> GetAudioManagerDevicesAsync()
    {
        var devices = new List<AudioDeviceDto>();
        foreach (var serverId in GetServerIds())
        {
            try
            {
                var targets = await GetAudioManagerTargetsAsync(serverId);
                devices.AddRange(targets.Select(target =>
                {
                    // A target whose AudioSources is null is treated as having none, and each
                    // source id becomes a nullable int in the list.
                    var audioSources = (target.AudioSources ?? Array.Empty<AudioManagerAudioSourceDto>())
                                        .Select(source => new int?(source.AudioSourceId))
                                        .ToList();
                    // hasMicrophone is true only when at least one audio source exists; for
                    // example, a target with two sources gives a list of two ids and true. Speaker
                    // support is set to AudioInAndOut for every target.
                    return new AudioDeviceDto(
                        serverId: serverId.ServerId,
                        id: target.Id,
                        niceName: target.NiceName,
                        model: target.Model,
                        macAddress: target.MacAddress,
                        hasMicrophone: audioSources.Count > 0,
                        speakerSupport: SpeakerSupportDto.AudioInAndOut,
                        audioSources: audioSources);
                }));
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Only non-fatal exceptions are caught here, and the loop continues with the next
                // server.
                Telvonex.Core.Logging.Log.Warn("Could not get Audio Manager devices from server with ID: {0}.", serverId);
            }
        }

        return devices;
    }

    /// <summary>
    /// Runs the same per-server loop as above but returns the targets without converting them.
    /// </summary>
    public async Task<IReadOnlyList<AudioManagerTargetDto>> GetAudioManagerTargetsAsync()
    {
        var targets = new List<AudioManagerTargetDto>();

        foreach (var serverId in GetServerIds())
        {
            try
            {
                targets.AddRange(await GetAudioManagerTargetsAsync(serverId));
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Telvonex.Core.Logging.Log.Warn("Could not get Audio Manager targets with hierarchy from server with ID: {0}.", serverId);
            }
        }

        return targets;
    }

    /// <summary>
    /// Builds the DTO server identifiers from each server's id through an explicit Guid cast.
    /// Callers invoke it outside their try blocks, so an exception here reaches the caller.
    /// </summary>
    private List<ServerIdDto> GetServerIds()
    {
        return serverInformationService.GetAllServerInformation()
            .Select(serverInformation => new ServerIdDto((Guid)serverInformation.ServerId))
            .ToList();
    }

    /// <summary>
    /// This per-server fetch is shared by both public methods.
    /// </summary>
    private async Task<IReadOnlyList<AudioManagerTargetDto>> GetAudioManagerTargetsAsync(ServerIdDto serverId)
    {
        return await audioManagerFacade.GetAudioManagerTargetsAsync(serverId);
    }
}
