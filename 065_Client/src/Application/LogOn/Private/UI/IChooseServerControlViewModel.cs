namespace Client.Application.LogOn.Private.UI
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.UI.Mvvm;
    using CA.Core.FeatureToggling;
    using CA.Core.Processes;
    using Client.Application.ServerDiscovery;
    using Client.Common.UI.ValidationRules;
    using Client.Configuration;
    using Client.Configuration.Application.ServerLists;
    using Client.Configuration.Application.ServerLists.Commands;
    using Client.Configuration.Application.Settings.Servers;
    using Client.Application.LogOn.Private.Commands;
    using Client.Properties;

    /// <summary>
    /// What callers use of <see cref="ChooseServerControlViewModel"/>.
    /// </summary>
    public interface IChooseServerControlViewModel : IViewModelBase
    {
        bool IsLastUsedServersSelected { get; set; }

        bool IsLocalServerSelected { get; set; }

        bool IsRemoteServerSelected { get; set; }

        bool IsServerListSelected { get; set; }

        bool IsLastUsedServersVisible { get; }

        bool IsSomeLastUsedServersRemoteAccessV2 { get; }

        bool IsServerListVisible { get; }

        bool IsSavedCredentialsSelected { get; set; }

        bool IsIncludeRemoteServersSelected { get; set; }

        bool IsIncludeRemoteServersVisible { get; }

        bool IsSavedCredentialsVisible { get; }

        bool IsSignedInToRemoteAccessV2 { get; }

        bool ShowRemoteAccessV2SignIn { get; }

        string SavedCredentialsText { get; }

        ICommand ClearAllCredentialsCommand { get; }

        ICommand LogOnCommand { get; }

        ICommand EntraIdLoginCommand { get; }

        bool IsEntraIdLoginVisible { get; }

        ServerAuthenticationMode SelectedAuthenticationMode { get; }

        LogOnType SelectedLogOnType { get; }

        ICommand StatusOfTelvonexServicesCommand { get; }

        ICommand ImportServerListCommand { get; }

        ICommand EditServerListsCommand { get; }

        ICommand PromptRemoteAccessV2SignIn { get; }

        ICommand PromptRemoteAccessV2SignOut { get; }

        ICommand ReloadRemoteServerListCommand { get; }

        ICommand GotoLinkCommand { get; }

        string Link { get; }

        string ErrorMessage { get; }

        string ErrorToolTip { get; }

        string RemoteAccessV2SignedInOrganizationTooltip { get; set; }

        bool IsShowingErrorMessage { get; }

        bool IsShowingErrorToolTip { get; }

        bool IsRetrievingRemoteAccessServers { get; }

        string RemoteServerErrorMessage { get; }

        bool IsShowingRemoteServerError { get; }

        ObservableCollection<RemoteServerViewModel> RemoteServers { get; }

        System.Collections.Generic.IList<ServerList> ServerLists { get; }

        RemoteServerViewModel SelectedRemoteServer { get; set; }

        bool IsRemoteAccessV2ServerSelected { get; }

        ServerList SelectedServerList { get; set; }

        string RemoteServerText { get; set; }

        Task OnUnloadedAsync();

        Task<ChosenServers> GetResultAsync(ChosenServers chosenServers, string errorMessage, string errorLink, string errorTooltip);
    }
}
