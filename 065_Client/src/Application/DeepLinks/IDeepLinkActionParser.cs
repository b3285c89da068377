using System.Collections.Generic;

namespace Client.Application.DeepLinks;

/// <summary>
/// Interface for a parser that tries to parse deep link parameters.
/// </summary>
public interface IDeepLinkActionParser
{
    /// <summary>
    /// Tries to parse deep link parameters.
    /// </summary>
    /// <param name="parameters">The parameters to parse.</param>
    /// <param name="telemetry">String to store search trace id.</param>
    /// <param name="action">When returns true, contains the action, otherwise null.</param>
    /// <returns>True if the parameters were parsed and an operation created, otherwise false.</returns>
    bool TryGetDeepLinkAction(IDictionary<string, string> parameters, ref DeepLinkTelemetry telemetry, out IDeepLinkAction action);
}
