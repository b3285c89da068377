using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Actions
{
    /// <summary>
    /// Kind of action a rule runs; Undefined is the default value zero.
    /// </summary>
    [DataContract]
    public enum ActionType
    {
        [EnumMember]
        Undefined,
        [EnumMember]
        Alarm,
        [EnumMember]
        Email,
        [EnumMember]
        Record,
        [EnumMember]
        IO,
        [EnumMember]
        LiveView,
        [EnumMember]
        HttpNotification,
        [EnumMember]
        AccessControl,
        [EnumMember]
        DoorStation
    }
}
