/*
 * Supplies base registry paths through IKnownRegistryPaths, each relative to a hive. The server
 * upgrade scripts open ServerBasePath through IRegistryAccessorFactory.CreateLocal.
 */
using CA.Core.RegistryAccess;

namespace AcsConfig.RegistryAccess
{
    public class AcsKnownRegistryPaths : IKnownRegistryPaths
    {
        public string ServerBasePath => @"Software\Telvonex Communications\PribeVo Server";
        public string ClientBasePath => @"Software\Telvonex Communications\PribeVo";
        public string CloudServicePath => @"Software\Telvonex Communications\PribeVo Cloud Service";
        public string UpdateServiceAgentPath => @"Software\Telvonex Communications\TELVONEX Update Service Agent";
    }
}
