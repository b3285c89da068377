/*
 * Result of a getDateTimeInfo call: status and validity from ResponseInfo, plus the device's UTC
 * time, local time, IANA and POSIX time zones and daylight-saving flag. The full constructor takes
 * the parsed values. The short constructor is used for failures and leaves every value at its
 * default, so callers should check IsValid before reading them.
 */
using System;
using System.Net.Http;

namespace DeviceCommunication.Service.TimeApi
{
    public class GetDateTimeInfoResponse : ResponseInfo
    {
        private readonly DateTime utcDateTime;
        private readonly DateTimeOffset localDateTime;

        public GetDateTimeInfoResponse(HttpResponseMessage httpResponseMessage, bool isValid, DateTime utcDateTime,
            DateTimeOffset localDateTime, string ianaTimeZone, string posixTimeZone, bool posixDaylightSavingTimeEnabled)
            : base(httpResponseMessage.StatusCode, httpResponseMessage.ReasonPhrase, isValid)
        {
            this.utcDateTime = utcDateTime;
            this.localDateTime = localDateTime;
            IanaTimeZone = ianaTimeZone;
            PosixTimeZone = posixTimeZone;
            PosixDaylightSavingTimeEnabled = posixDaylightSavingTimeEnabled;
        }

        public GetDateTimeInfoResponse(HttpResponseMessage httpResponseMessage, bool isValid) 
            : base(httpResponseMessage.StatusCode, httpResponseMessage.ReasonPhrase, isValid)
        {
            // Defaults are DateTime.MinValue, a MinValue local time with zero offset, null zones
            // and false for daylight saving.
            utcDateTime = default(DateTime);
            localDateTime = default(DateTimeOffset);
            IanaTimeZone = null;
            PosixTimeZone = null;
            PosixDaylightSavingTimeEnabled = false;
        }

        public DateTime UtcDateTime => utcDateTime;
        public DateTimeOffset LocalDateTime => localDateTime;
        public string IanaTimeZone { get; }
        public string PosixTimeZone { get; }
        public bool PosixDaylightSavingTimeEnabled { get; }
    }
}
