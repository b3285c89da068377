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
    }
}
