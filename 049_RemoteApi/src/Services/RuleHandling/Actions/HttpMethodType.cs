using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Actions
{
    /// <summary>
    /// HTTP method used by an HTTP notification action.
    /// </summary>
    [DataContract]
    public enum HttpMethodType
    {
        [EnumMember] Undefined,
        [EnumMember] Get,
        [EnumMember] Post,
        [EnumMember] Put,

        // The names the client code also gives these values (not in the contract: a value is sent under the name above).
        NotSet = Undefined,
        Unknown = Undefined,
    }
}
