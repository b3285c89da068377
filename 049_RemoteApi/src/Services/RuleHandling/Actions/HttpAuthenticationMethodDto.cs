using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Actions
{
    /// <summary>
    /// How an HTTP notification authenticates.
    /// </summary>
    [DataContract]
    public enum HttpAuthenticationMethodDto
    {
        /// <summary>Digest authentication only.</summary>
        [EnumMember]
        NotSet,

        [EnumMember]
        DigestAuthWithBasicFallback,

        [EnumMember]
        ForceBasicAuth,

        // The names the older dialog gives the same methods (not in the contract).
        DigestOnly = NotSet,
        DigestWithBasicFallback = DigestAuthWithBasicFallback,
        ForceBasic = ForceBasicAuth
    }
}
