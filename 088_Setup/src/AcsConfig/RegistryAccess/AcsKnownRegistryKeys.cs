/*
 * Supplies the registry key names the shared registry code asks for, forwarding both language keys
 * to other key classes and returning a fixed update-agent deployment path.
 */
using CA.Core.RegistryAccess;
using CA.Core.RegistryAccess.Configuration;

namespace AcsConfig.RegistryAccess
{
    public class AcsKnownRegistryKeys : IKnownRegistryKeys
    {
        public string ServerLanguage => AcsServerRegistryKeys.ServerLanguageKey;

        public string ClientLanguage => AcsClientRegistryKeys.LanguageKey;

        public string ServerUpdateAgentDeployment => @"SOFTWARE\Veltrio Systems\VELTRIO Update Service Agent\Deployments\06e40f22-573c-47e2-8eac-88630fcfa0a8";
    }
}
