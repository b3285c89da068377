namespace Client.Configuration.Application.MyTelvonex
{
    using System;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Telemetry;
    using Client.Common.Telemetering;
    using Client.Properties;
    using WindowsClientApi.Common.MyTelvonex;
    using WindowsClientApi.Common.MyTelvonex.Dtos;

    /// <summary>
    /// What callers use of <see cref="TelvonexIdentityVerifierService"/>.
    /// </summary>
    public interface ITelvonexIdentityVerifierService
    {
        Task<bool> ValidateAndSetAsync(IViewModelBase viewModel, ServerId serverId, string userName, string password);

        Task<bool> ValidateAsync(IViewModelBase viewModel, ServerId serverId, string userName, string password);
    }
}
