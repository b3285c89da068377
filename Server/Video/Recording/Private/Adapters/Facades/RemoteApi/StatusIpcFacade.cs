using System;
using System.Collections.Generic;
using CA.Core.ApplicationSettings;
using WellKnownObjects.IpcRemoteFacades.Status;

namespace Server.Video.Recording.Private.Adapters.Facades.RemoteApi
{
    /// <summary>
    /// The server's status for the admin programs on the IPC channel (no log-on): the server's port, its name and
    /// the cameras with a recording error (the ACM records none, so the list is empty).
    /// </summary>
    public class StatusIpcFacade : MarshalByRefObject, IStatusIpcFacade
    {
        public StatusDto Status
        {
            get
            {
                var adminSettings = SettingsService.Get<IServerAdminSettings>();
                var defaults = SettingsService.Get<IServerDefaultValues>();
                return new StatusDto
                {
                    AcsHttpPort = adminSettings.GetPortNumberBase() ?? defaults.DefaultRemotingBasePort,
                    ServerId = adminSettings.GetServerFriendlyName() ?? defaults.DefaultFriendlyName,
                    CameraStatusList = new List<CameraStatusDto>()
                };
            }
        }

        /// <summary>Lives as long as the channel serves it.</summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
