namespace Client.Application.LogOn
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core;
    using Telvonex.Core.DependencyInjection;
    using Client.Configuration.Application.ServerLists;
    using Client.Configuration.Application.Settings.Servers;
    using Client.Properties;
    using ServerListConverter = Client.Configuration.Application.ServerLists.Private.Converter;

    /// <summary>
    /// What callers use of <see cref="LastUsedServersService"/>.
    /// </summary>
    public interface ILastUsedServersService
    {
        event EventHandler<EventArgs> LastUsedServersChanged;

        void LoadFromSettings();

        void ClearAllCredentials();

        IEnumerable<ServerData> GetLastUsedServers(bool includeRemoteServers = false);

        bool IsSomeLastUsedServersRemoteAccessV2Servers();

        bool IsSomeLastUsedServersRemoteAccessServers();

        bool IsIncludeRemoteServersSelected();

        void AddOrUpdateServer(ServerData serverData);

        void RemoveServer(ServerId serverId);

        void ReplaceAll(IEnumerable<ServerData> serverDataCollection);

        SerializableServerList GetSerializableLastUsedServers();
    }
}
