/*
 * Converts between the client's ServerData list and PreviousSessionData in both directions. Going
 * out, each server is copied with its user name and password encrypted, and it is flagged
 * ShouldBeConnectedTo when its address and port equal those of a last-used server. Coming back,
 * the entries are decrypted, and null identifiers are replaced by the Empty values.
 * TryGetChosenServers keeps only the flagged entries, and each public method returns null for null
 * or empty input.
 */
using Client.Application.LogOn.Private.UI;
using Client.Configuration.Application.Settings.Servers;
using CA.Core.Security.Cryptography;
using System.Collections.Generic;
using System.Linq;

namespace Client.Application.LogOn.Private.ClientSwitch
{
    public class PreviousSessionDataHandler : IPreviousSessionDataHandler
    {
        /// <summary>
        /// This value is written into every PreviousSessionData this class produces, but nothing
        /// here reads it back.
        /// </summary>
        private const int SerializeVersion = 0;

        private readonly ILastUsedServersService lastUsedServersService;

        private readonly IStringEncryptionWrapper stringEncryption;

        public PreviousSessionDataHandler(ILastUsedServersService lastUsedServersService, IStringEncryptionWrapper stringEncryption)
        {
            this.lastUsedServersService = lastUsedServersService;
            this.stringEncryption = stringEncryption;
        }

        public PreviousSessionData? TryConvertToPreviousSessionData(IReadOnlyList<ServerData>? servers)
        {
            if (servers == null || servers.IsEmpty())
            {
                return null;
            }

            var lastUsedServers = lastUsedServersService.GetLastUsedServers(true);

            // ToList runs the projection once, so each credential is encrypted once. A server is
            // flagged only when a last-used entry has the same Address, compared as ordinal
            // case-sensitive strings, and the same Port. For example, "host" with 443 matches, but
            // "HOST" with 443 does not.
            var previousServers = servers.Select(x => new PreviousServer
            {
                ServerId = x.ServerId,
                FriendlyName = x.Name,
                Address = x.Address,
                Port = x.Port,
                ShouldBeConnectedTo = lastUsedServers.Any(lastUsed => lastUsed.Address == x.Address && lastUsed.Port == x.Port),
                IsSavingCredentials = x.IsSavingCredentials,
                UserName = stringEncryption.Encrypt(x.UserName),
                Password = stringEncryption.Encrypt(x.Password),
                IsUsingCurrentUser = x.IsUsingCurrentUser,
                InventoryId = x.InventoryId,
                IsRemoteAccessV2Server = x.IsRemoteAccessV2Server,
            }).ToList();

            return new PreviousSessionData(SerializeVersion, previousServers);
        }

        public ChosenServers? TryGetChosenServers(PreviousSessionData? previousSessionData)
        {
            if (!HasServers(previousSessionData))
            {
                return null;
            }

            // HasServers returned true, so previousSessionData is not null here.
            var lastUsedServers = GetLastUsedServers(previousSessionData!);
            // When no entry is flagged, ChosenServers receives an empty list rather than null.
            return new ChosenServers(lastUsedServers);
        }

        public IReadOnlyList<ServerData>? TryConvertToServerData(PreviousSessionData? previousSessionData)
        {
            if (previousSessionData == null || previousSessionData.Servers.IsEmpty())
            {
                return null;
            }

            // Unlike TryGetChosenServers, this converts every saved server, whether or not it is
            // flagged.
            return previousSessionData.Servers.Select(ToServerData).ToList();
        }

        private IReadOnlyList<ServerData> GetLastUsedServers(PreviousSessionData previousSessionData)
        {
            var lastUsedServers = new List<ServerData>();
            foreach (var previousServer in previousSessionData.Servers)
            {
                if (previousServer.ShouldBeConnectedTo)
                {
                    lastUsedServers.Add(ToServerData(previousServer));
                }
            }

            return lastUsedServers;
        }

        /// <summary>
        /// A credential that fails to decrypt becomes an empty string instead of throwing. Address
        /// is copied as is and may stay null.
        /// </summary>
        private ServerData ToServerData(PreviousServer previousServer)
        {
            return new ServerData
            {
                ServerId = previousServer.ServerId ?? Telvonex.ClientCommunication.Servers.ServerId.Empty,
                Name = previousServer.FriendlyName ?? string.Empty,
                Address = previousServer.Address,
                Port = previousServer.Port,

                UserName = stringEncryption.TryDecrypt(previousServer.UserName, out var decryptedUserName) ? decryptedUserName : string.Empty,
                Password = stringEncryption.TryDecrypt(previousServer.Password, out var decryptedPassword) ? decryptedPassword : string.Empty,
                IsSavingCredentials = previousServer.IsSavingCredentials,
                IsUsingCurrentUser = previousServer.IsUsingCurrentUser,
                InventoryId = previousServer.InventoryId ?? Telvonex.ClientCommunication.Servers.InventoryId.Empty,
                IsRemoteAccessV2Server = previousServer.IsRemoteAccessV2Server
            };
        }

        /// <summary>
        /// The lifted comparison with false treats null data or null Servers as having no servers.
        /// </summary>
        private static bool HasServers(PreviousSessionData? previousSessionData) => previousSessionData?.Servers != null && previousSessionData?.Servers.IsEmpty() == false;
    }
}
