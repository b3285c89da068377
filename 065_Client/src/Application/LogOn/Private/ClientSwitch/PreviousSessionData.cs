/*
 * Holds the data types for a saved list of servers from a previous session: a format version
 * number and, for each server, its identity, address, credentials and connection flags.
 * PreviousSessionDataHandler stores UserName and Password encrypted and uses ShouldBeConnectedTo
 * to choose which servers to reconnect to.
 */
using Telvonex.ClientCommunication.Servers;
using System.Collections.Generic;

namespace Client.Application.LogOn.Private.ClientSwitch
{
    /// <summary>
    /// Json.NET can fill the get-only properties because it matches the constructor parameters to
    /// the properties by name.
    /// </summary>
    public class PreviousSessionData
    {
        public PreviousSessionData(int version, IReadOnlyList<PreviousServer> servers)
        {
            Version = version;
            Servers = servers;
        }

        public int Version { get; }

        public IReadOnlyList<PreviousServer> Servers { get; }
    }

    public class PreviousServer
    {
        public ServerId? ServerId { get; set; }

        public string? FriendlyName { get; set; }

        public string? Address { get; set; }

        /// <summary>
        /// This is nullable, so a saved server can lack a port, and the value is copied to
        /// ServerData unchanged.
        /// </summary>
        public int? Port { get; set; }

        public string? UserName { get; set; }

        public string? Password { get; set; }

        public bool IsSavingCredentials { get; set; }

        public bool ShouldBeConnectedTo { get; set; }

        public bool IsUsingCurrentUser { get; set; }

        public InventoryId? InventoryId { get; set; }

        public bool IsRemoteAccessV2Server { get; set; }
    }
}
