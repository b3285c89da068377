/*
 * Keeps the remote audio manager's target list in step with the locally cached devices.
 * SyncTargetsAsync takes one snapshot of each side, matches entries by TargetId, and passes the
 * differences to the add, remove and update methods. Those methods send their lists in slices of
 * up to 1000 targets per request. The remote list is read page by page through
 * GetAllAcsStreamingProfilesTargets, which both the sync and the add retry use. Every public
 * method catches StreamingProfilesException itself, reports it to telemetry and the log, and
 * returns normally, so a failure in one sync step does not stop the later steps.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lannetor.Component.Core.Device.Dto;
using Lannetor.Component.Core.StreamingProfiles.Clients;
using Lannetor.Component.Core.StreamingProfiles.Dto;
using Lannetor.Component.Core.StreamingProfiles.Dto.Extensions;
using Lannetor.Component.Core.StreamingProfiles.Exceptions;
using Lannetor.Component.Core.Target.Services;
using Lannetor.Component.Telemetry;
using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.AddTargets.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.Common.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.GetTargets.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.RemoveTargets.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.UpdateTargets.V1.Models;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.StreamingProfiles.Services;

public class StreamingProfilesService : IStreamingProfilesService
{
    /// <summary>
    /// Injected collaborators, set once in the constructor: the client sends the remote requests,
    /// and the target service supplies the local device cache.
    /// </summary>
    private IStreamingProfilesClient _streamingProfilesClient;
    private ITargetService _targetService;
    private ITelemetryService _telemetryService;
    private ILogger<StreamingProfilesService> _logger;
    
    public StreamingProfilesService(IStreamingProfilesClient streamingProfilesClient, ITargetService targetService, ITelemetryService telemetryService, ILogger<StreamingProfilesService> logger)
    {
        _streamingProfilesClient = streamingProfilesClient;
        _targetService = targetService;
        _telemetryService = telemetryService;
        _logger = logger;
    }
    
    /// <summary>
    /// Handle synchronization of targets with Streaming Profiles.
    /// Will add missing targets to ACSP SP, remove extraneous targets from ACSP SP, and update checked targets in ACSP SP.
    /// </summary>
    public async Task SyncTargetsAsync(CancellationToken cancellationToken)
    {
        try
        {
            _logger.LogDebug("Syncing streaming profiles targets with PribeVo Pro");
        
            // The local devices, converted to DTOs, are the state the remote side is brought to.
            var cachedDevices = _targetService.GetAllDevices().ToStreamingProfileTargetList();
            // One remote snapshot is used for all three comparisons below. If this fetch throws,
            // the catch below runs and nothing is added, removed or updated.
            var acsStreamingProfilesTargets = await GetAllAcsStreamingProfilesTargets(cancellationToken);

            // Selects cached devices whose TargetId is absent remotely. Example: cached {A, B} and
            // remote {B, C} gives A to add.
            var devicesToAdd = cachedDevices.Where(cachedDevice => !acsStreamingProfilesTargets.Contains(acsTarget => acsTarget.TargetId ==  cachedDevice.TargetId)).ToList();
            if (!devicesToAdd.IsEmpty())
            {
                await AddDevicesAsync(devicesToAdd, cancellationToken);
            }

            // The reverse comparison: remote targets with no cached counterpart. In the same
            // example, C is removed.
            var devicesToRemove = acsStreamingProfilesTargets.Where(acsTarget => !cachedDevices.Contains(cachedDevice => cachedDevice.TargetId == acsTarget.TargetId)).ToList();
            if (!devicesToRemove.IsEmpty())
            {
                await RemoveDevicesAsync(devicesToRemove, cancellationToken);
            }
        
            // Selects devices present on both sides, kept only when no remote target is EqualsTo
            // the cached one. In the example, B is updated only if its remote copy differs.
            var devicesToUpdate = cachedDevices.Where(cachedDevice =>
                    acsStreamingProfilesTargets.Contains(acsTarget => acsTarget.TargetId == cachedDevice.TargetId))
                .Where(cachedDevice => !acsStreamingProfilesTargets.Any(t => t.EqualsTo(cachedDevice))).ToList();

            if (!devicesToUpdate.IsEmpty())
            {
                await UpdateDevicesAsync(devicesToUpdate, cancellationToken);    
            }
            
            _logger.LogInformation("Synced streaming profiles targets with PribeVo Pro");
        }
        catch (StreamingProfilesException e)
        {
            // Only failures from the initial fetch reach this catch, because add, remove and
            // update catch their own StreamingProfilesException.
            _telemetryService.SendException(TelemetryCategory.AcsSpDevice, e);
            _logger.LogError(e, "Could not sync streaming profiles targets with PribeVo Pro");
        }
    }
    
    /// <summary>
    /// Handles adding devices to Streaming Profiles.
    /// </summary>
    public async Task AddDevicesAsync(List<StreamingProfileTargetDto> devices, CancellationToken cancellationToken)
    {
        try
        {
            // Conversion throws StreamingProfilesException on an unparsable audio source ID. That
            // happens before any request is sent, so none of the list is added.
            var targetsToAdd = devices.Select(CreateAudioManagerTargetV1FromStreamingProfileTargetDto).ToList();
            
            _logger.LogInformation("Adding streaming profiles targets to PribeVo Pro with names and ids:" +
                                   $"{string.Join("", devices.Select(t => $"\n\tName: {t.NiceName}, Id: {t.TargetId}"))}");
        
            // The emptiness check comes after the log. An empty input therefore logs an empty name
            // list and then this warning.
            if (targetsToAdd.IsEmpty())
            {
                _logger.LogWarning("Tried to add device to streaming profiles but there were no new devices to add.");
                return;
            }

            while (targetsToAdd.Count > 0)
            {
                // Example: 2500 targets give slices of 1000, 1000 and 500, sent as three requests
                // awaited one after another.
                var targetSlice = targetsToAdd.Take(1000).ToList();
                targetsToAdd = targetsToAdd.Skip(1000).ToList();

                AddAudioManagerTargetsReplyV1? addStatus = await _streamingProfilesClient.AddTargetAsync(
                    new AddAudioManagerTargetsRequestV1 { Targets = targetSlice },
                    cancellationToken);

                // A non-Ok reply hands that slice to the retry. If the retry throws, the catch
                // below ends the method and any remaining slices are not sent.
                if (addStatus.ReplyStatus.StatusCode != AudioManagerTargetReplyStatusCodeV1.Ok)
                {
                    await RetryAddDevices(targetSlice, cancellationToken);
                }
            }
        }
        catch (StreamingProfilesException e)
        {
            _telemetryService.SendException(TelemetryCategory.AcsSpDevice, e);
            _logger.LogError(e, "Could not add streaming profiles target(s)");
        }
    }
    

    /// <summary>
    /// Handles updating targets in Streaming Profiles
    /// </summary>
    public async Task UpdateDevicesAsync(List<StreamingProfileTargetDto> devices, CancellationToken cancellationToken)
    {
        try
        {
            // Uses the same audio source ID rule as adding. A parse failure throws here, before
            // any update request is sent.
            var targetsToUpdate = devices.Select(CreateAudioManagerUpdateTargetV1FromStreamingProfileTargetDto).ToList();
            
            _logger.LogInformation("Updating streaming profiles targets in PribeVo Pro with names and ids:" +
                                   $"{string.Join("", devices.Select(t => $"\n\tName: {t.NiceName}, Id: {t.TargetId}"))}");

            while (targetsToUpdate.Count > 0)
            {
                var targetSlice = targetsToUpdate.Take(1000).ToList();
                targetsToUpdate = targetsToUpdate.Skip(1000).ToList();
                
                UpdateAudioManagerTargetsReplyV1? updateStatus = await _streamingProfilesClient.UpdateTargetAsync(
                    new UpdateAudioManagerTargetsRequestV1 { Targets = targetSlice },
                    cancellationToken);

                // A non-Ok reply stops the loop through the catch below. Slices sent before it
                // stay updated.
                if (updateStatus.ReplyStatus.StatusCode != AudioManagerTargetReplyStatusCodeV1.Ok)
                {
                    throw new StreamingProfilesException(
                        $"Failed to update streaming profiles target(s) with\n\tStatus code: {updateStatus.ReplyStatus.StatusCode}\n\tMessage: {updateStatus.ReplyStatus.StatusMessage}");
                }
            }
        }
        catch (StreamingProfilesException e)
        {
            _telemetryService.SendException(TelemetryCategory.AcsSpDevice, e);
            _logger.LogError(e, "Failed to update streaming profiles target(s)");
        }
    }
    
    /// <summary>
    /// Handles removing devices from streaming profiles
    /// </summary>
    public async Task RemoveDevicesAsync(List<StreamingProfileTargetDto> devices, CancellationToken cancellationToken)
    {
        try
        {
            _logger.LogInformation("Removing streaming profiles targets from PribeVo Pro with names and ids:" +
                                   $"{string.Join("", devices.Select(t => $"\n\tName: {t.NiceName}, Id: {t.TargetId}"))}");
            
            // Reassigning the parameter changes only the local reference. Skip().ToList() builds a
            // new list, so the caller's list keeps its contents.
            while (devices.Count > 0)
            {
                var targetSlice = devices.Take(1000).ToList();
                devices = devices.Skip(1000).ToList();
            
                // Only the target IDs of the slice are sent, not the full DTOs.
                RemoveAudioManagerTargetsReplyV1? removeStatus = await _streamingProfilesClient.RemoveTargetAsync(
                    new RemoveAudioManagerTargetsRequestV1 { TargetIds = targetSlice.IsEmpty() ? null : targetSlice.Select(d => d.TargetId).ToList() },
                    cancellationToken);

                if (removeStatus.ReplyStatus.StatusCode != AudioManagerTargetReplyStatusCodeV1.Ok)
                {
                    throw new StreamingProfilesException(
                        $"Failed to remove streaming profiles target(s) with\n\tStatus code: {removeStatus.ReplyStatus.StatusCode}\n\tMessage: {removeStatus.ReplyStatus.StatusMessage}");
                }
            }
        }
        catch (StreamingProfilesException e)
        {
            _telemetryService.SendException(TelemetryCategory.AcsSpDevice, e);
            _logger.LogError(e, "Could not remove streaming profiles target(s)");
        }
    }
    
    /// <summary>
    /// Handles removing all devices from streaming profiles
    /// </summary>
    public async Task RemoveAllDevicesAsync(CancellationToken cancellationToken)
    {
        try
        {
            _logger.LogInformation("Removing all streaming profiles targets from PribeVo Pro");
        
            // Sends a single request with a null ID list, without the slicing that
            // RemoveDevicesAsync uses.
            RemoveAudioManagerTargetsReplyV1? removeStatus = await _streamingProfilesClient.RemoveTargetAsync(
                new RemoveAudioManagerTargetsRequestV1 { TargetIds = null },
                cancellationToken);

            if (removeStatus.ReplyStatus.StatusCode != AudioManagerTargetReplyStatusCodeV1.Ok)
            {
                throw new StreamingProfilesException(
                    $"Failed to remove streaming profiles target(s) with\n\tStatus code: {removeStatus.ReplyStatus.StatusCode}\n\tMessage: {removeStatus.ReplyStatus.StatusMessage}");
            }
        }
        catch (StreamingProfilesException e)
        {
            _telemetryService.SendException(TelemetryCategory.AcsSpDevice, e);
            _logger.LogError(e, "Could not remove streaming profiles target(s)");
        }
    }

    /// <summary>
    /// Called after an add request for a slice returns non-Ok. It re-reads the whole remote list
    /// and drops targets whose ID is already present, since some may have been added despite the
    /// failed reply. The remainder is sent in one request. A non-Ok reply throws, and with no catch
    /// here the exception reaches AddDevicesAsync.
    /// </summary>
    private async Task RetryAddDevices(List<AudioManagerTargetV1> targetsToAdd, CancellationToken cancellationToken)
    {
        var acsStreamingProfilesTargets = await GetAllAcsStreamingProfilesTargets(cancellationToken);

        targetsToAdd = targetsToAdd.Where(target =>
            !acsStreamingProfilesTargets.Any(streamingTarget => streamingTarget.TargetId.Equals(target.TargetId))).ToList();
        
        AddAudioManagerTargetsReplyV1? addStatus = await _streamingProfilesClient.AddTargetAsync(
            new AddAudioManagerTargetsRequestV1 { Targets = targetsToAdd },
            cancellationToken);

        if (addStatus.ReplyStatus.StatusCode != AudioManagerTargetReplyStatusCodeV1.Ok)
        {
            throw new StreamingProfilesException("Could not add streaming profiles targets to PribeVo Pro");
        }
    }
    
    /// <summary>
    /// Requests the remote targets in pages of 1000 until a reply sets ContainsLastTarget. Example:
    /// with 2300 remote targets, pages start at 0, 1000 and 2000, and the third reply is flagged
    /// last.
    /// </summary>
    private async Task<List<StreamingProfileTargetDto>> GetAllAcsStreamingProfilesTargets(CancellationToken cancellationToken)
    {
        var acsStreamingProfilesTargets = new List<AudioManagerTargetV1>();

        bool containsLastTarget = false;
        var startIndex = 0;
        while (!containsLastTarget)
        {
            _logger.LogInformation("Getting streaming profiles targets from PribeVo Pro.\n\tStartIndex: {startIndex}\n\t NumberOfTargets: {numberOfTargets}", startIndex, 1000);
            
            GetAudioManagerTargetsReplyV1? targetsReply = await _streamingProfilesClient.GetTargetsAsync(new GetAudioManagerTargetsRequestV1
                { Range = new AudioManagerTargetsRangeV1 { StartIndex = startIndex, NumberOfElements = 1000 } }, cancellationToken);

            // NotFound ends paging and returns whatever was collected. On the first page that is
            // an empty list, which the sync treats as no remote targets, so every cached device is
            // added.
            if (targetsReply.ReplyStatus.StatusCode == AudioManagerTargetReplyStatusCodeV1.NotFound)
            {
                return acsStreamingProfilesTargets.ToStreamingProfileTargetList();
            }

            // Only these two codes throw. Any other non-Ok code falls through, and that reply's
            // Targets are appended.
            if (targetsReply.ReplyStatus.StatusCode is AudioManagerTargetReplyStatusCodeV1.InternalError or AudioManagerTargetReplyStatusCodeV1.InvalidRequest)
            {
                throw new StreamingProfilesException($"Could not retrieve streaming profiles targets. Status Code: {targetsReply.ReplyStatus.StatusCode}, Message: {targetsReply.ReplyStatus.StatusMessage}");
            }
            
            acsStreamingProfilesTargets.AddRange(targetsReply.Targets);

            containsLastTarget = targetsReply.ContainsLastTarget;
            // The start index advances by the fixed page size, however many targets the reply
            // held.
            startIndex += 1000;
        }
        
        return acsStreamingProfilesTargets.ToStreamingProfileTargetList();
    }
    
    /// <summary>
    /// Builds the update model from a DTO, using the same audio source rule as the add builder
    /// below.
    /// </summary>
    private AudioManagerUpdateTargetV1 CreateAudioManagerUpdateTargetV1FromStreamingProfileTargetDto(StreamingProfileTargetDto d)
    { 
        var target = new AudioManagerUpdateTargetV1
        {
            MicrophoneEnabled = d.MicrophoneEnabled,
            NiceName = d.NiceName,
            Type = d.Type,
            TargetId = d.TargetId,
        };
        
        // No sources means no audio source ID. Otherwise only the first source is used: its Id is
        // split on '_' and the second piece must parse as an int. For example, "src_42" gives 42,
        // while "src" (no second piece) or "src_x" throws.
        if (d.Sources == null || d.Sources.IsEmpty())
        {
            target.AudioSourceId = null;
        }
        else if (int.TryParse(d.Sources?.FirstOrDefault()?.Id?.Split('_').ElementAtOrDefault(1), out var id))
        {
            target.AudioSourceId = id;
        }
        else
        {
            // This exception is caught by the public method that started the conversion, so that
            // whole call sends nothing.
            throw new StreamingProfilesException("Could not parse audio source ID as integer: " + d.Sources?.FirstOrDefault()?.Id);
        }

        return target;
    }
    
    /// <summary>
    /// Builds the add model from a DTO, with the same fields and the same audio source parsing as
    /// the update builder.
    /// </summary>
    private AudioManagerTargetV1 CreateAudioManagerTargetV1FromStreamingProfileTargetDto(StreamingProfileTargetDto d)
    { 
        var target = new AudioManagerTargetV1
        {
            MicrophoneEnabled = d.MicrophoneEnabled,
            NiceName = d.NiceName,
            Type = d.Type,
            TargetId = d.TargetId,
        };
        
        // Same rule as the update builder: no sources gives null, and otherwise the second
        // '_'-separated piece of the first source's Id must be an integer.
        if (d.Sources == null || d.Sources.IsEmpty())
        {
            target.AudioSourceId = null;
        }
        else if (int.TryParse(d.Sources?.FirstOrDefault()?.Id?.Split('_').ElementAtOrDefault(1), out var id))
        {
            target.AudioSourceId = id;
        }
        else
        {
            throw new StreamingProfilesException("Could not parse audio source ID as integer: " + d.Sources?.FirstOrDefault()?.Id);
        }

        return target;
    }

}
