/*
 * Maps stored ServerData entries to ServerConnectData objects for connecting. The variants either
 * keep or drop the ServerId, and use either default authentication with credentials or EntraId
 * authentication without them. Credentials come from one helper, which yields none when the entry
 * uses the current user.
 */
namespace Client.Application.LogOn.Private
{
    using System.Collections.Generic;
    using System.Net;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;
    using Client.Configuration.Application.Settings.Servers;

    internal static class Converter
    {
        internal static IEnumerable<ServerConnectData> ToServerConnectData(IEnumerable<ServerData> serverList)
        {
            Parameter.RequiresNotNull(serverList, nameof(serverList));

            return serverList.Convert(serverData => ToServerConnectData(serverData));
        }

        internal static ServerConnectData ToServerConnectData(ServerData serverData)
        {
            Parameter.RequiresNotNull(serverData, nameof(serverData));

            return new ServerConnectData(serverData.Address,
                serverData.Port,
                ToCredentials(serverData),
                serverData.ServerId,
                serverData.InventoryId,
                serverData.IsRemoteAccessV2Server,
                ServerAuthenticationMode.Default,
                false);
        }
        
        internal static ServerConnectData ToServerConnectDataWithoutServerId(this ServerData serverData)
        {
            Parameter.RequiresNotNull(serverData, nameof(serverData));
            // Unlike the other variants, this one requires the entry to carry credentials, and it
            // checks this after the null check.
            Parameter.Requires(serverData.HasCredentials, "ServerData must have credentials");
            
            // ServerId.Empty is passed in place of the stored id, while the default authentication
            // and the false final flag match ToServerConnectData.
            return new ServerConnectData(serverData.Address,
                serverData.Port,
                ToCredentials(serverData),
                ServerId.Empty,
                serverData.InventoryId,
                serverData.IsRemoteAccessV2Server,
                ServerAuthenticationMode.Default,
                false);
        }

        internal static ServerConnectData ToEntraIdServerConnectDataWithoutServerId(ServerData serverData)
        {
            Parameter.RequiresNotNull(serverData, nameof(serverData));
            
            // In the EntraId variant no NetworkCredential is passed, and IsUsingCurrentUser goes
            // into the final argument, which the other variants fix at false.
            return new ServerConnectData(serverData.Address,
                serverData.Port,
                null,
                ServerId.Empty,
                serverData.InventoryId,
                serverData.IsRemoteAccessV2Server,
                ServerAuthenticationMode.EntraId,
                serverData.IsUsingCurrentUser);
        }
        
        private static NetworkCredential ToCredentials(ServerData serverData)
        {
            // For an entry that uses the current user this returns null, so the connect data gets
            // no explicit credentials; otherwise the user name, password and domain are packed
            // into a NetworkCredential.
            return serverData.IsUsingCurrentUser ? null : new NetworkCredential(serverData.UserName, serverData.Password, serverData.Domain);
        }
    }
}
