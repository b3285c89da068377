/*
 * Gathers audio devices from all servers through the device facade and returns only those whose
 * per-device result reports success. A failure while listing servers returns an empty list, and a
 * failure on a single server is logged before that server is skipped.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Configuration.Cameras.MediaProfiles.Private.UI;

[SuppressMessage("Minor Code Smell", "S4144:Methods should not have identical implementations", Justification = "This class is a wrapper for DeviceFacade, and the methods are intentionally similar.")]
internal class CameraAudioService : ICameraAudioService
{
    private readonly IServerInformationService serverInformationService;
    private readonly IDeviceFacade deviceFacade;

    public CameraAudioService(IServerInformationService serverInformationService, IDeviceFacade deviceFacade)
    {
        this.serverInformationService = serverInformationService;
        this.deviceFacade = deviceFacade;
    }

    public async Task<IEnumerable<AudioDeviceDto>> GetAudioDevicesAsync()
    {
        List<ServerIdDto> serverIds;
        try
        {
            // Listing servers sits inside the try, so an error here produces an empty result
            // instead of propagating.
            serverIds = serverInformationService.GetAllServerInformation()
                                                .ToList()
                                                .Select(s => new ServerIdDto((Guid)s.ServerId))
                                                .ToList();
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Telvonex.Core.Logging.Log.Warn(ex);
            return new List<AudioDeviceDto>();
        }

        var devices = new List<AudioDeviceResultDto>();

        // Each server is queried in turn, so results keep the server order.
        foreach (var serverId in serverIds)
        {
            try
            {
                var audioDevices = await deviceFacade.GetAllAudioDevicesAsync(serverId);
                devices.AddRange(audioDevices);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Telvonex.Core.Logging.Log.Warn(ex);
            }
        }

        // The query is deferred, so filtering runs when the caller enumerates it; non-success
        // results are dropped.
        return devices.Where(r => r.Result == DeviceOperationResult.Success).Select(r => r.AudioDeviceDto);
    }
}
