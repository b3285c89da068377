/*
 * Pairs a deep link's parameter dictionary with the UTC time the instance was constructed, taken
 * as its receipt time.
 */
using System;
using System.Collections.Generic;

namespace Client.Application.DeepLinks.Private;

internal class DeepLinkInformation
{
    public DeepLinkInformation(IDictionary<string, string> parameters)
    {
        Parameters = parameters;
        TimeWhenReceived = DateTime.UtcNow;
    }

    public IDictionary<string, string> Parameters { get; }
    public DateTime TimeWhenReceived { get; }
}
