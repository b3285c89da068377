/*
 * Supplies current local and UTC time through a replaceable interface.
 */
using System;

namespace Telvonex.Net.Discovery
{
    interface ITimeSource
    {
        DateTime GetLocalTime();
        DateTime GetUtcTime();
    }
}
