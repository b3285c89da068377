using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling
{
    /// <summary>
    /// Outcome of a test request such as an HTTP notification.
    /// </summary>
    [DataContract]
    public enum StatusCodeType
    {
        [EnumMember]
        Success,
        [EnumMember]
        ProtocolError,
        [EnumMember]
        ConnectionFailure,
        [EnumMember]
        UnknownError,
        [EnumMember]
        AuthenticationError,

        // The names the client code also gives these values (not in the contract: a value is sent under the name above).
        Ok = Success
    }
}
