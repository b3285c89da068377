/*
 * Deep-link action that opens a camera in a live-view tab when the link's parameters name a known
 * server and an accessible camera. Execute first resolves the server ID against every server ID
 * the server information service reports. It then resolves the camera against the cache's
 * accessible cameras for that server. Only when both lookups succeed does it ask the tab service
 * to open the live view, passing whether the link asked for a new tab.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Extensions.System;
using Telvonex.Core.Logging;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Tabs;
using CA.Core.Extensions.System.Collections.Generic;
using CA.Core.Text;
using System.Collections.Generic;

namespace Client.Application.DeepLinks.Private
{
    public class OpenCameraLiveAction : IDeepLinkAction
    {
        private readonly IOpenTabService openTabService;
        private readonly IDictionary<string, string> parameters;
        private readonly IServerInformationService serverInformationService;
        private readonly ICameraCacheService cameraCacheService;

        public OpenCameraLiveAction(IOpenTabService openTabService, IDictionary<string, string> parameters, IServerInformationService serverInformationService, ICameraCacheService cameraCacheService)
        {
            this.openTabService = openTabService;
            this.parameters = parameters;
            this.serverInformationService = serverInformationService;
            this.cameraCacheService = cameraCacheService;
        }

        public bool Execute()
        {
            // The && short-circuits, so the camera lookup only runs once a server ID was found,
            // and it is scoped to that ID.
            if (DeepLinkActionHelper.TryGetServerId(parameters, serverInformationService.GetAllServerIds(),
                    out var serverId) &&
                DeepLinkActionHelper.TryGetCameraModel(parameters, serverId, cameraCacheService.AccessibleCameras,
                    out var cameraModel))
            {
                openTabService.OpenCameraInLiveView(cameraModel, serverId,
                    DeepLinkActionHelper.NewTabRequested(parameters));
                Log.Debug($"Opening a new tab with a live camera view.");

                return true;
            }

            // False means no tab was opened because the server or the camera could not be
            // resolved.
            return false;
        }
    }
}
