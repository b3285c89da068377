using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling
{
    /// <summary>
    /// The state a rule is set to.
    /// </summary>
    [DataContract]
    public enum RuleState
    {
        [EnumMember]
        Off,
        [EnumMember]
        On
    }
}
