namespace Client.Configuration.Application.ServerLists.Private
{
    using System;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;

    using Telvonex.ClientCommunication.Servers;
    using Client.Configuration.Application.Settings.Servers;

    /// <summary>
    /// Maps server lists between the runtime model and the form stored in the user's settings. Stored
    /// passwords are protected for the current Windows user; one that cannot be unprotected reads as
    /// no password. A password is stored only when credentials are saved.
    /// </summary>
    internal static class Converter
    {
        public static ServerList ToRuntimeObject(SerializableServerList serializableServerList)
        {
            var serverList = new ServerList(serializableServerList.Servers.Select(ToRuntimeObject))
            {
                Name = serializableServerList.Name,
            };
            return serverList;
        }

        public static SerializableServerList ToSerializableObject(ServerList serverList)
        {
            return new SerializableServerList
            {
                Name = serverList.Name,
                Servers = serverList.Select(ToSerializableObject).ToList(),
            };
        }

        private static ServerData ToRuntimeObject(SerializableServerData data)
        {
            return new ServerData
            {
                Name = data.Name,
                ServerId = (ServerId)data.ServerId,
                InventoryId = (InventoryId)data.InventoryId,
                Address = data.Address,
                Port = data.Port,
                Domain = data.Domain,
                UserName = data.UserName,
                Password = Unprotect(data.ProtectedPassword),
                IsUsingCurrentUser = data.IsUsingCurrentUser,
                IsSavingCredentials = data.IsSavingCredentials,
                IsRemoteAccessServer = data.IsRemoteAccessServer,
                IsRemoteAccessV2Server = data.IsRemoteAccessV2Server,
                AuthenticationMode = (ServerAuthenticationMode)data.AuthenticationMode,
            };
        }

        private static SerializableServerData ToSerializableObject(ServerData data)
        {
            return new SerializableServerData
            {
                Name = data.Name,
                ServerId = (Guid)data.ServerId,
                InventoryId = (Guid)data.InventoryId,
                Address = data.Address,
                Port = data.Port,
                Domain = data.Domain,
                UserName = data.UserName,
                ProtectedPassword = data.IsSavingCredentials ? Protect(data.Password) : null,
                IsUsingCurrentUser = data.IsUsingCurrentUser,
                IsSavingCredentials = data.IsSavingCredentials,
                IsRemoteAccessServer = data.IsRemoteAccessServer,
                IsRemoteAccessV2Server = data.IsRemoteAccessV2Server,
                AuthenticationMode = (int)data.AuthenticationMode,
            };
        }

        private static string Protect(string password)
        {
            return string.IsNullOrEmpty(password)
                ? null
                : Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(password), null, DataProtectionScope.CurrentUser));
        }

        private static string Unprotect(string protectedPassword)
        {
            if (string.IsNullOrEmpty(protectedPassword))
            {
                return null;
            }

            try
            {
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(protectedPassword), null, DataProtectionScope.CurrentUser));
            }
            catch (Exception e) when (e is CryptographicException || e is FormatException)
            {
                return null;
            }
        }
    }
}
