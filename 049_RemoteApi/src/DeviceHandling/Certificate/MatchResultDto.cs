/*
 * Result of MatchCertificatesToDevicesAsync: one code for the whole match, plus the
 * certificate-device pairs. Both properties are settable, and the constructor stores the pair list
 * without checking it for null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using WindowsClientApi.Common;


namespace WindowsClientApi.DeviceHandling.Certificate
{
    public class MatchResultDto : Dto
    {
        public MatchResultDto(MatchResultCodeDto matchResultCode, IList<MatchResultPairDto> listOfMatchResultPairs)
        {
            MatchResultCode = matchResultCode;
            MatchResultPairs = listOfMatchResultPairs;
        }

        [DataMember]
        public MatchResultCodeDto MatchResultCode { get; set; }

        [DataMember]
        public IList<MatchResultPairDto> MatchResultPairs { get; set; }
    }
}
