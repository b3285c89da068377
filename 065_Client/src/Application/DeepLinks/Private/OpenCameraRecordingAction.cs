/*
 * Deep-link action that opens a camera's recordings in a tab. It resolves the server and camera
 * from the link parameters, in the same order as the live-view action. Only when both are found
 * does it open the recordings view, with a start time when the link carries one, and return true.
 */
using Telvonex.Core.Extensions.System;
using Telvonex.Core.Logging;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Tabs;
using CA.Core.Text;
using Telvonex.ClientCommunication.Servers;
using System.Collections.Generic;

namespace Client.Application.DeepLinks.Private
{
    public class OpenCameraRecordingAction : IDeepLinkAction
    {
        private readonly IOpenTabService openTabService;
        private readonly IDictionary<string, string> parameters;
        private readonly IServerInformationService serverInformationService;
        private readonly ICameraCacheService cameraCacheService;

        public OpenCameraRecordingAction(IOpenTabService openTabService, IDictionary<string, string> parameters, IServerInformationService serverInformationService, ICameraCacheService cameraCacheService)
        {
            this.openTabService = openTabService;
            this.parameters = parameters;
            this.serverInformationService = serverInformationService;
            this.cameraCacheService = cameraCacheService;
        }

        public bool Execute()
        {
            if (DeepLinkActionHelper.TryGetServerId(parameters, serverInformationService.GetAllServerIds(),
                    out var serverId) &&
                DeepLinkActionHelper.TryGetCameraModel(parameters, serverId, cameraCacheService.AccessibleCameras,
                    out var cameraModel))
            {
                // When a timestamp key is present, whatever TryParseDateTime yields for its text
                // is passed on as the time to open at. Without the key, null is passed, so the
                // recordings view opens without a requested time. Both paths honour the new-tab
                // parameter and report success.
                if (parameters.TryGetValue("timestamp", out var timestamp))
                {
                    openTabService.OpenCameraInRecordings(cameraModel, serverId,
                        DeepLinkActionHelper.NewTabRequested(parameters), DeepLinkActionHelper.TryParseDateTime(timestamp));
                    Log.Debug($"Opening a new tab with a camera recording view.");

                    return true;
                }

                openTabService.OpenCameraInRecordings(cameraModel, serverId,
                    DeepLinkActionHelper.NewTabRequested(parameters), null);
                Log.Debug($"Opening a new tab with a camera recording view.");

                return true;
            }

            // False when either the server ID or the camera could not be resolved; in that case no
            // tab is opened.
            return false;
        }
    }
}
