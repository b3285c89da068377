/*
 * Decides whether two server descriptions refer to the same server across ServerInformation,
 * ServerData, ServerStatus with ServerAddressAndPort, and LogOnResult. Each overload checks the
 * receiver's IsRemoteAccessV2Server flag. If it is set, the other side must also be remote access
 * v2 and have the same inventory id. Otherwise, address and port must match and the other side's
 * flag is not checked. Because only the receiver's flag picks the rule, the result can differ when
 * the two arguments are swapped.
 */
using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Application.Settings.Servers;

namespace Client.Application.LogOn.Private
{
    /// <summary>
    /// Extension methods for comparing server information with different objects
    /// </summary>
    internal static class ServerComparisonExtensions
    {
        public static bool IsSameAs(this ServerInformation serverInformation, ServerData serverData)
        {
            if (serverInformation.IsRemoteAccessV2Server)
            {
                return serverData.IsRemoteAccessV2Server && serverInformation.InventoryId == serverData.InventoryId;
            }

            return serverInformation.Address == serverData.Address && serverInformation.Port == serverData.Port;
        }

        public static bool IsSameAs(this ServerData serverData, ServerInformation serverInformation)
        {
            if (serverData.IsRemoteAccessV2Server)
            {
                return serverInformation.IsRemoteAccessV2Server && serverData.InventoryId == serverInformation.InventoryId;
            }

            return serverData.Address == serverInformation.Address && serverData.Port == serverInformation.Port;
        }

        public static bool IsSameAs(this ServerData serverData, ServerData comparedServerData)
        {
            if (serverData.IsRemoteAccessV2Server)
            {
                return comparedServerData.IsRemoteAccessV2Server && serverData.InventoryId == comparedServerData.InventoryId;
            }

            return serverData.Address == comparedServerData.Address && serverData.Port == comparedServerData.Port;
        }

        /// <summary>
        /// The other side's v2 flag comes from serverStatus.ServerData, while the inventory id,
        /// address and port are taken from addressAndPort.
        /// </summary>
        public static bool IsSameAs(this ServerInformation serverInformation, ServerStatus serverStatus, ServerAddressAndPort addressAndPort)
        {
            if (serverInformation.IsRemoteAccessV2Server)
            {
                return serverStatus.ServerData.IsRemoteAccessV2Server && serverInformation.InventoryId == addressAndPort.InventoryId;
            }

            return serverInformation.Address == addressAndPort.Address && serverInformation.Port == addressAndPort.Port;
        }

        public static bool IsSameAs(this ServerData serverData, LogOnResult logOnResult)
        {
            if (serverData.IsRemoteAccessV2Server)
            {
                return logOnResult.IsRemoteAccessV2Server && serverData.InventoryId == logOnResult.InventoryId;
            }

            return serverData.Address == logOnResult.Address && serverData.Port == logOnResult.Port;
        }
    }
}
