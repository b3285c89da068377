/*
 * Overall result codes for matching certificates to devices, carried inside MatchResultDto.
 * Members serialize by name, so Ok and SuccessfulMatch travel as different values.
 */
using System.Runtime.Serialization;


namespace WindowsClientApi.DeviceHandling.Certificate
{
    [DataContract]
    public enum MatchResultCodeDto
    {
        [EnumMember]
        Ok,

        [EnumMember]
        PartialMatch,

        [EnumMember]
        NoMatchSingle,

        [EnumMember]
        NoMatchMultiple,

        [EnumMember]
        Error,
        [EnumMember] NoMatch,
        [EnumMember] NoMatchOnlyPartialOrRootCA,
        [EnumMember] SuccessfulMatch,
    }
}
