/*
 * Result of a setDateTime call: ResponseInfo status and validity plus the time the device sent
 * back.
 */
using System;
using System.Net.Http;

namespace DeviceCommunication.Service.TimeApi
{
    public class SetDateTimeResponse : ResponseInfo
    {
        private readonly DateTime dateTime;

        public SetDateTimeResponse(HttpResponseMessage httpResponseMessage, bool isValid, DateTime dateTime)
            : base(httpResponseMessage.StatusCode, httpResponseMessage.ReasonPhrase, isValid)
        {
            this.dateTime = dateTime;
        }

        public SetDateTimeResponse(HttpResponseMessage httpResponseMessage, bool isValid) 
            : base(httpResponseMessage.StatusCode, httpResponseMessage.ReasonPhrase, isValid)
        {
            // On the failure path DateTime stays at DateTime.MinValue, so IsValid must be checked
            // before it is used.
            dateTime = default(DateTime);
        }

        public DateTime DateTime => dateTime;
    }
}
