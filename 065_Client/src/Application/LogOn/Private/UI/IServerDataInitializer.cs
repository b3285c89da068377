namespace Client.Application.LogOn.Private.UI
{
    using System;
    using System.Linq;
    using System.Text;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core;
    using CA.Core;
    using Client.Application.ApplicationArgument;
    using Client.Application.LogOn.Private.ClientSwitch;
    using Client.Configuration.Application.ServerLists;
    using Client.Configuration.Application.Settings.Servers;

    /// <summary>
    /// What callers use of <see cref="ServerDataInitializer"/>.
    /// </summary>
    internal interface IServerDataInitializer
    {
        bool TryGetInitialServerFromCommandLine(out ChosenServers chosenServers);

        bool TryGetInitialServerFromSettings(out ChosenServers chosenServers);

        bool TryGetInitialServersFromTempFile(out PreviousSessionData previousSessionData);

        bool IsSomeLastUsedServersRemoteAccessV2Servers();

        bool IsSomeLastUsedServersRemoteAccessServers();

        bool IsIncludeRemoteServersSelected();

        ChosenServers CreateLocalServerData();
    }
}
