namespace Client.Common.RemoteAccess.Private
{
    using System;
    using CA.Core.ApplicationSettings;
    using CA.Core.RemoteAccess;

    /// <summary>
    /// What callers use of <see cref="RmrUriProvider"/>.
    /// </summary>
    internal interface IRmrUriProvider
    {
        Uri GetBaseUri();
    }
}
