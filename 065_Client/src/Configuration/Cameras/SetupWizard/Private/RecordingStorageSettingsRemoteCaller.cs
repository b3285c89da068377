/*
 * Wraps a remote recording-storage facade so callers can query drives, disk capacity, write access
 * and per-camera storage on a chosen server. Each method makes one remote call through the
 * injected caller, addressed to the given server. Where needed, it converts the returned transfer
 * objects into client-side data.
 */
using Client.Discovery;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.RemoteAsync;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common.RemoteAsync;
using WindowsClientApi.Video.Recording;

namespace Client.Configuration.Cameras.SetupWizard.Private
{
	public class RecordingStorageSettingsRemoteCaller : IRecordingStorageSettingsRemoteCaller
	{
		private readonly IRemoteCaller<IRecordingStorageSettingsFacade> remoteCaller;
        public RecordingStorageSettingsRemoteCaller(IRemoteCaller<IRecordingStorageSettingsFacade> remoteCaller)
		{
			this.remoteCaller = remoteCaller;
		}        
	    public async Task<IEnumerable<DriveInfoData>> GetDrivesAsync(ServerId serverId)
	    {
	        // The facade returns its drive list as transfer objects, and each one is mapped
	        // through Converter.Convert into DriveInfoData.
	        var infos = await remoteCaller.CallAsync(facade => facade.GetDrivesAsync()).OnServer(serverId);
	        return infos.Convert(Converter.Convert);
	    }

	    public async Task<DiskInfoData> GetDiskInfoAsync(string rootDirectory, ServerId serverId, CancellationToken ct)
        {
            // This is the only call that takes a cancellation token, and it passes the token to
            // CallAsync so a pending disk query can be abandoned.
            var diskInfoDto = await remoteCaller.CallAsync(facade => facade.GetDiskInfoAsync(rootDirectory), ct).OnServer(serverId);

            return new DiskInfoData(
                diskInfoDto.TotalCapacity, 
                diskInfoDto.DiskExists, 
                diskInfoDto.FreeCapacity,
                diskInfoDto.HasDiskAccess);
        }

	    public async Task<IEnumerable<DriveInfoData>> ValidateWriteAccessAsync(IEnumerable<DriveInfoData> driveInfoData, ServerId serverId)
		{
			// Conversion runs both ways here: the client's DriveInfoData is mapped to transfer
			// objects for the request, and the server's answer is mapped back.
			var infos = await remoteCaller.CallAsync(facade => facade.ValidateWriteAccessAsync(driveInfoData.Select(Converter.Convert).Evaluate())).OnServer(serverId);
			return infos.Convert(Converter.Convert);
		}
        
        public async Task<IEnumerable<CameraRecordingStorageInfoDto>> GetInstalledCamerasWithRecordingInfoAsync(ServerId serverId)
        {
            // The result is returned as received, with no conversion to client types.
            var dtos = await remoteCaller.CallAsync(facade => facade.GetCameraRecordingsStorageAsync()).OnServer(serverId);
            return dtos;
        }
	}
}
