/*
 * Returns fixed registry subkey paths, with no hive prefix, as the base keys for the server,
 * client, cloud service and update service agent.
 */
using CA.Core.RegistryAccess;

namespace AcsConfig.RegistryAccess
{
    public class AcsKnownRegistryPaths : IKnownRegistryPaths
    {
        public string ServerBasePath => @"Software\Veltrio Systems\VELTRIO Camera Station Server";

        public string ClientBasePath => @"Software\Veltrio Systems\VELTRIO Camera Station";

        public string CloudServicePath => @"Software\Veltrio Systems\VELTRIO Camera Station Cloud Service";

        public string UpdateServiceAgentPath => @"Software\Veltrio Systems\VELTRIO Update Service Agent";
    }
}
