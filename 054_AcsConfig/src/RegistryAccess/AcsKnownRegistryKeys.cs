/*
 * Supplies fixed registry key paths through IKnownRegistryKeys. Both language keys are forwarded
 * from the server and client key classes, while the update agent deployment path is a literal.
 */
using CA.Core.RegistryAccess;
using CA.Core.RegistryAccess.Configuration;
using Microsoft.Win32;

namespace AcsConfig.RegistryAccess
{
    public class AcsKnownRegistryKeys : IKnownRegistryKeys
    {
        public string ServerLanguage => AcsServerRegistryKeys.ServerLanguageKey;
        public string ClientLanguage => AcsClientRegistryKeys.LanguageKey;
        public string ServerUpdateAgentDeployment => @"SOFTWARE\Telvonex Communications\TELVONEX Update Service Agent\Deployments\06e40f22-573c-47e2-8eac-88630fcfa0a8";
    }
}
