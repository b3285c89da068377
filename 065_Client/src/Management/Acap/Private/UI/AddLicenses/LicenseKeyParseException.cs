/*
 * Error raised by the license key parser for unreadable files or invalid content, optionally
 * wrapping the underlying exception.
 */
using System;

namespace Client.Management.Acap.Private.UI.AddLicenses;

internal class LicenseKeyParseException : Exception
{
    public LicenseKeyParseException(string message)
        : base(message)
    {
    }

    public LicenseKeyParseException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
