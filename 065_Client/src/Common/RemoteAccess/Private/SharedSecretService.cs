namespace Client.Common.RemoteAccess.Private
{
    using System;

    using Telvonex.Core.DependencyInjection;
    using Telvonex.RemoteAccess.Proxy;

    using CA.Core.RemoteAccess;

    /// <summary>
    /// This service generates and returns the shared secret that is
    /// used to validate client connections to the
    /// <see cref="RemoteAccessService"/>.
    /// </summary>
    [SingleInstance]
    internal class SharedSecretService : ISharedSecretService
    {
        private readonly Lazy<SharedSecret> sharedSecret;

        public SharedSecretService()
        {
            // Lazy generation gives one random secret per service instance, and the default Lazy
            // mode makes it thread safe. Since the service is a single instance, every caller gets
            // the same secret until the process restarts.
            this.sharedSecret = new Lazy<SharedSecret>(GenerateSecret);
        }

        /// <summary>
        /// Returns the shared secret to validate secure remote service.
        /// </summary>
        /// <returns>The secret to use.</returns>
        public SharedSecret GetSecret()
        {
            return this.sharedSecret.Value;
        }

        private static SharedSecret GenerateSecret()
        {
            return new SharedSecret(ServerPassword.CreateRandomServerPassword());
        }
    }
}
