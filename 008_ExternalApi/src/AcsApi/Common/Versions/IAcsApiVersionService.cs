using System;

namespace ExternalApi.AcsApi.Common.Versions
{
    /// <summary>
    /// Represents an interface for getting version information about the ACS API.
    /// </summary>
    public interface IAcsApiVersionService
    {
        /// <summary>
        /// Returns the version information of the supported ACS API.
        /// </summary>
        /// <returns>The version information of the supported service.</returns>
        Version GetVersion();
    }
}
