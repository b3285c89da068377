/*
 * Supplies the default packet delay and maximum wait for SSDP searches.
 */
using System;

namespace Telvonex.Net.Ssdp.Private.Client
{
    interface ISsdpSearchValues
    {
        TimeSpan GetDefaultDelayBetweenSearchPackets();

        TimeSpan GetMaxDefaultSearchWaitTime();
    }
}
