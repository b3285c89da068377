namespace Client.Common.RemoteAccess.Private
{
    using System;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.RemoteAccess.Proxy;
    using CA.Core.RemoteAccess;

    /// <summary>
    /// What callers use of <see cref="SharedSecretService"/>.
    /// </summary>
    internal interface ISharedSecretService
    {
        SharedSecret GetSecret();
    }
}
