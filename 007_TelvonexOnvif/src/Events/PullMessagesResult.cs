/*
 * Carries the event occurrences returned by a pull plus a termination time and a current device
 * time. Only the occurrences list passes through Parameter.RequiresNotNull, and it is stored as
 * given.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Contracts;
namespace Telvonex.Onvif.Events
{
    public class PullMessagesResult
    {
        internal PullMessagesResult(IReadOnlyList<EventOccurrence> occurrences, DateTime terminationTime, DateTime currentDeviceTime)
        {
            Parameter.RequiresNotNull(occurrences);

            this.EventOccurrences = occurrences;
            this.TerminationTime = terminationTime;
            this.CurrentDeviceTime = currentDeviceTime;
        }

        public IReadOnlyList<EventOccurrence> EventOccurrences { get; }
        public DateTime TerminationTime { get; }
        public DateTime CurrentDeviceTime { get; }
    }
}
