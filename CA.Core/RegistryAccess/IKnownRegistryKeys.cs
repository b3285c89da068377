using System;
using System.Collections.Generic;

namespace CA.Core.RegistryAccess
{
    /// <summary>Names of registry values the product keeps.</summary>
    public interface IKnownRegistryKeys
    {
        string ClientLanguage { get; }
        string ServerLanguage { get; }
        string ServerUpdateAgentDeployment { get; }
    }
}
