namespace Client.Application.LogOn.Private
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Interop;
    using Telvonex.ClientCommunication.Connection.EntraId;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.UI.UIDispatcher;

    /// <summary>
    /// What callers use of <see cref="EntraIdInteractiveSignIn"/>.
    /// </summary>
    internal interface IEntraIdInteractiveSignIn
    {
        Task<EntraIdToken> SignInAsync(EntraIdServerConfiguration configuration, bool currentUser, CancellationToken ct);
    }
}
