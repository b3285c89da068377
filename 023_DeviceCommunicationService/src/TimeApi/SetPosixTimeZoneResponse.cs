/*
 * Result of a setPosixTimeZone call, holding the status, the validity, and the zone and
 * daylight-saving flag the device echoed. The two-argument constructor is used for failures and
 * sets a null zone and a false flag. That flag looks the same as a real reply with daylight saving
 * off, so read IsValid first.
 */
using System.Net.Http;

namespace DeviceCommunication.Service.TimeApi
{
    public class SetPosixTimeZoneResponse : ResponseInfo
    {
        public SetPosixTimeZoneResponse(HttpResponseMessage httpResponseMessage, bool isValid, string posixTimeZone, bool enableDaylightSavingTime)
            : base(httpResponseMessage.StatusCode, httpResponseMessage.ReasonPhrase, isValid)
        {
            PosixTimeZone = posixTimeZone;
            EnableDaylightSavingTime = enableDaylightSavingTime;
        }

        public SetPosixTimeZoneResponse(HttpResponseMessage httpResponseMessage, bool isValid) 
            : base(httpResponseMessage.StatusCode, httpResponseMessage.ReasonPhrase, isValid)
        {
            PosixTimeZone = null;
            EnableDaylightSavingTime = false;
        }

        public string PosixTimeZone { get; }
        public bool EnableDaylightSavingTime { get; }
    }
}
