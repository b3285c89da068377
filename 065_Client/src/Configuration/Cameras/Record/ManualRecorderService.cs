/*
 * Starts, stops or toggles manual recording for cameras on one server by forwarding to the manual
 * recorder facade. Single-camera calls are wrapped in one-element arrays, so every request goes
 * through StartMultipleAsync or StopMultipleAsync. Toggling reads the cached camera's manual
 * recording state to choose a direction. A CommunicationException from the facade is logged as a
 * warning and not rethrown, so the returned task completes normally; other exceptions reach the
 * caller.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Servers;
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras;
using Client.Common.Cameras.Data;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Configuration.Cameras.Record
{
    [SingleInstance]
    internal class ManualRecorderService : IManualRecorderService
    {
        private readonly ICameraCacheService cameraCacheService;
        private readonly IManualRecorderFacade manualRecorderFacade;

        public ManualRecorderService(ICameraCacheService cameraCacheService, IManualRecorderFacade manualRecorderFacade)
        {
            this.cameraCacheService = cameraCacheService;
            this.manualRecorderFacade = manualRecorderFacade;
        }


        public Task StartAsync(ServerId serverId, int cameraDatabaseId)
        {
            Log.Debug("Start recording on camera {0}, server {1}", cameraDatabaseId, serverId);
            return InternalStartAsync(serverId, new[] { cameraDatabaseId });
        }

        public Task StartAsync(ServerId serverId, IList<int> cameraDatabaseIdList)
        {
            Log.Debug("Start recording on multiple cameras, server {0}", serverId);
            return InternalStartAsync(serverId, cameraDatabaseIdList);
        }

        public Task StopAsync(ServerId serverId, int cameraDatabaseId)
        {
            Log.Debug("Stop recording on camera {0}, server {1}", cameraDatabaseId, serverId);
            return InternalStopAsync(serverId, new[] { cameraDatabaseId });
        }

        public Task StopAsync(ServerId serverId, IList<int> cameraDatabaseIdList)
        {
            Log.Debug("Stop recording on multiple cameras, server {0}", serverId);
            return InternalStopAsync(serverId, cameraDatabaseIdList);
        }

        public Task ToggleStartStopAsync(ServerId serverId, int cameraDatabaseId)
        {
            Log.Debug("Toggle start/stop");
            // Looks up the cache by database id together with server, because a database id alone
            // does not identify a camera across servers.
            CameraModel camera = cameraCacheService.FindCamera(new CameraId(cameraDatabaseId, serverId));
            
            // A camera missing from the cache is treated as not recording, so the toggle starts
            // recording on it.
            if (camera is null)
            {
                return StartAsync(serverId, cameraDatabaseId);
            }

            // Only the Enabled state counts as recording; any other manual state leads to a start.
            if (camera.RecordingStates.ManualRecordingState == RecordingState.Enabled)
            {
                return StopAsync(serverId, cameraDatabaseId);
            }
            
            return StartAsync(serverId, cameraDatabaseId);
        }
        
        /// <summary>
        /// Awaits the facade so that a CommunicationException is caught here instead of faulting
        /// the caller's task.
        /// </summary>
        private async Task InternalStartAsync(ServerId serverId, IList<int> cameraDatabaseIdList)
        {
            try
            {
                await manualRecorderFacade.StartMultipleAsync(serverId, cameraDatabaseIdList);
            }
            catch (CommunicationException ex)
            {
                Log.Warn("Could not start manual recording. {0}", ex);
            }
        }

        /// <summary>
        /// Mirrors InternalStartAsync: a communication failure is logged, and the caller is not
        /// told of it.
        /// </summary>
        private async Task InternalStopAsync(ServerId serverId, IList<int> cameraDatabaseIdList)
        {
            try
            {
                await manualRecorderFacade.StopMultipleAsync(serverId, cameraDatabaseIdList);
            }
            catch (CommunicationException ex)
            {
                Log.Warn("Could not stop manual recording. {0}", ex);
            }
        }
    }
}
