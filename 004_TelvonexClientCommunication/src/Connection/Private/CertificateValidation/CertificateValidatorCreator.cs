/*
 * Chooses which certificate validator a connection uses from the server address, the secure remote
 * access flag and the protocol type, and gets each validator from an injected factory delegate.
 * The checks run in a fixed order, so the remote access flag wins even for a local address.
 */
using System;
using System.Net;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CA.Core.FeatureToggling;

namespace Telvonex.ClientCommunication.Connection.Private.CertificateValidation
{
    /// <inheritdoc/>
    internal class CertificateValidatorCreator : ICertificateValidatorCreator
    {
        private readonly Func<LocalHostValidator> localHostValidatorProvider;
        private readonly Func<IgnoreCertificateValidator> ignoreCertificateValidatorProvider;
        /// <summary>
        /// Factory delegates; only the pinned one receives the protocol type.
        /// </summary>
        private readonly Func<ProtocolType, PinnedCertificateValidator> pinnedCertificateValidatorProvider;

        public CertificateValidatorCreator(
            Func<LocalHostValidator> localHostValidatorProvider,
            Func<IgnoreCertificateValidator> ignoreCertificateValidatorProvider,
            Func<ProtocolType, PinnedCertificateValidator> pinnedCertificateValidatorProvider)
        {
            this.localHostValidatorProvider = localHostValidatorProvider;
            this.ignoreCertificateValidatorProvider = ignoreCertificateValidatorProvider;
            this.pinnedCertificateValidatorProvider = pinnedCertificateValidatorProvider;
        }

        /// <inheritdoc/>
        public CertificateValidatorBase CreateValidator(string address, bool isSecureRemoteAccessServer, ProtocolType protocolType)
        {
            Parameter.RequiresNotNull(address);

            if (isSecureRemoteAccessServer)
            {
                return ignoreCertificateValidatorProvider();
            }

            // Checked before pinning, so that a server on this machine gets the localhost
            // validator.
            if (IsLocalHost(address))
            {
                return localHostValidatorProvider();
            }

            return pinnedCertificateValidatorProvider(protocolType);
        }

        /// <summary>
        /// Is address the server itself
        /// </summary>
        /// <param name="address">Address of the server</param>
        /// <returns>True if it is the server itself</returns>
        private bool IsLocalHost(string address)
        {
            try
            {
                foreach (var ip in Dns.GetHostAddresses(address))
                {
                    if (IPAddress.IsLoopback(ip))
                    {
                        return true;
                    }
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // A resolution failure counts as not local, so the address falls through to the
                // pinned validator.
                Log.Warn($"Exception while determining if address is localhost: {e}");
                return false;
            }

            // Also reached when resolution returns no loopback address or no address at all.
            return false;
        }
    }
}
