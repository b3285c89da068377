/*
 * Looks up the current and highest supported VMD version of a camera, which may yield null, then
 * tries to install the highest version using that lookup result, reporting success as a bool.
 */
using WindowsClientApi.Video.MotionDetection;
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cameras.Data;
using JetBrains.Annotations;
using System.Threading.Tasks;
using System.Windows;
using WindowsClientApi.Video.MotionDetection;

namespace Client.Configuration.Cameras.MotionDetection.Private
{
    internal interface IVmdInstallationService
    {
        /// <summary>
        /// ItemCanBeNull marks the awaited result as possibly null, so callers must check it before
        /// installing.
        /// </summary>
        [ItemCanBeNull]
        Task<VmdVersionResultDto?> GetCurrentAndHighestSupportedVmdVersionOrDefaultAsync(Window owner, int cameraId, ServerId serverId);

        Task<bool> TryInstallHighestSupportedVmdAsync(Window owner, CameraModel selectedCamera,
			VmdVersionResultDto vmdVersionDto);
	}
}
