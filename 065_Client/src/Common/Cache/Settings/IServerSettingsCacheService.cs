using Telvonex.ClientCommunication.Servers;
using System.Collections.Generic;

namespace Client.Common.Cache.Settings
{
    /// <summary>
    /// Settings of each server.
    /// </summary>
    public interface IServerSettingsCacheService : IAggregatedCacheService
    {
        IDictionary<ServerId, SettingsModel> Settings { get; }

        /// <summary>
        /// Returns the settings of one server.
        /// </summary>
        SettingsModel GetServerSettings(ServerId serverId);
    }
}
