namespace Client.Common.SecureRemoteAccessV2.Private
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm.ConcurrentCollection;
    using Client.Application.ServerDiscovery;
    using Client.Common.SecureRemoteAccessV2.SignIn;
    using Client.Configuration.Application.Settings.Servers;

    /// <summary>
    /// What callers use of <see cref="RemoteAccessV2Service"/>.
    /// </summary>
    internal interface IRemoteAccessV2Service
    {
        Task<IReadOnlyList<RemoteServerViewModel>> GetServerListAsync();
    }
}
