namespace Client.Management.DeviceWarranty.Private.ServerOauth
{
    using Telvonex.Core.DependencyInjection;
    using CA.Core.Localization;
    using Client.Management.DeviceWarranty.Oauth;
    using System;

    /// <summary>
    /// What callers use of <see cref="OauthClientDeviceWarranty"/>.
    /// </summary>
    public interface IOauthClientDeviceWarranty : IOAuthClientBase
    {
    }
}
