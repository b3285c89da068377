using System;
using Telvonex.Core.Logging;

namespace AcsClient.Common;

/// <summary>
/// Logs the OS version. There is no check yet, so this always returns true.
/// </summary>
internal static class RequirementValidator
{
    /// <summary>
    /// Validates the requirements of the client.
    /// </summary>
    /// <returns>true if requirements are match, false if not.</returns>
    internal static bool Validate()
    {
        Log.Info("OS version is: " + Environment.OSVersion.VersionString);

        return true;
    }
}
