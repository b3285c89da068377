/*
 * Supplies fixed search timing: 150 ms between search packets and a 20 second maximum wait.
 */
using System;

namespace Telvonex.Net.Ssdp.Private.Client
{
    internal class SsdpSearchValues : ISsdpSearchValues
    {
        public TimeSpan GetDefaultDelayBetweenSearchPackets()
        {
            return TimeSpan.FromMilliseconds(150);
        }

        public TimeSpan GetMaxDefaultSearchWaitTime()
        {
            return TimeSpan.FromSeconds(20);
        }
    }
}
