namespace Client.Common.RemoteAccess.Private
{
    using System;


    using CA.Core.ApplicationSettings;
    using CA.Core.RemoteAccess;

    /// <summary>
    /// A RMR URI provider. Provides a RMR URI for initializing RMR.
    /// </summary>
    internal class RmrUriProvider : IRmrUriProvider
    {
        private readonly ISecureRemoteAccessRegistrySettings settings;

        public RmrUriProvider(ISecureRemoteAccessRegistrySettings settings)
        {
            this.settings = settings;
        }

        /// <summary>
        /// Gets the Uri.
        /// </summary>
        /// <returns>Uri to the RMR.</returns>
        public Uri GetBaseUri()
        {
            // The configured root is used when it is set, and the default base is used when it is
            // null. The RMR path is then appended by plain string concatenation.
            return new Uri(
                (this.settings.GetRmrRoot() ?? RemoteAccessConstants.DefaultBaseUri) +
                RemoteAccessConstants.RmrPath);
        }
    }
}
