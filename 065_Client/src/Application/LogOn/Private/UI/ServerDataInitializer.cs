/*
 * Decides which servers to start with. There are three sources: command-line options, the
 * last-used servers in settings, and a previous-session file named on the command line; the class
 * can also build a local-server entry. Each Try method first sets its out value to null and
 * returns false when its source has nothing to offer. The command-line path reads options one at a
 * time and falls back to defaults when a value is missing or cannot be parsed. It can also return
 * an existing recent-connections entry instead of building a new one.
 */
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

namespace Client.Application.LogOn.Private.UI
{
    internal class ServerDataInitializer : IServerDataInitializer
    {
        private readonly IServerListService serverListService;
        private readonly IApplicationArgumentsService applicationArgumentService;
        private readonly ILastUsedServersService lastUsedServersService;
        private readonly IPreviousSessionDataJsonSerializer previousSessionDataJsonSerializer;

        public ServerDataInitializer(
            IServerListService serverListService,
            IApplicationArgumentsService applicationArgumentService,
            ILastUsedServersService lastUsedServersService,
            IPreviousSessionDataJsonSerializer previousSessionDataJsonSerializer)
        {
            this.serverListService = serverListService;
            this.applicationArgumentService = applicationArgumentService;
            this.lastUsedServersService = lastUsedServersService;
            this.previousSessionDataJsonSerializer = previousSessionDataJsonSerializer;
        }

        /// <summary>
        /// Returns false only when addressAndPort is absent; every other option is optional. A
        /// serverid that is not a valid GUID string makes new Guid throw, and that exception is not
        /// caught here.
        /// </summary>
        public bool TryGetInitialServerFromCommandLine(out ChosenServers chosenServers)
        {
            chosenServers = null;
            CommandLineOptions options = applicationArgumentService.CommandLineOptions;


            // argumentVersion 0 means plain values, and any positive version means serverName,
            // userName and password arrive as Base64-encoded UTF-8. For example, "2" gives 2 and
            // the values are decoded, while "x" or a missing option gives 0 and they are used raw.
            int argumentVersion = 0;
            if (options.IsDefined("argumentVersion") && options.HasArgument("argumentVersion"))
            {
                if (!int.TryParse(options.GetOptionArg("argumentVersion"), out argumentVersion))
                {
                    argumentVersion = 0;
                }
            }

            string addressAndPort;
            if (options.IsDefined("addressAndPort") && options.HasArgument("addressAndPort"))
            {
                addressAndPort = options.GetOptionArg("addressAndPort");
            }
            else
            {
                return false;
            }

            bool hasServerId = options.IsDefined("serverid") && options.HasArgument("serverid");

            ServerId serverId = ServerId.Empty;

            // if a serverId is provided and it exists then let's treat the log on as if it was an existing server from the list
            // This makes sure that all stored settings for that server  are used
            if (hasServerId)
            {
                string serverIdString = options.GetOptionArg("serverid");
                serverId = new ServerId(new Guid(serverIdString));
                // Only the first recent entry whose address-and-port string matches exactly is
                // checked. If its ServerId differs, or nothing matches, execution falls through
                // and builds a new ServerData that still carries the parsed serverId.
                ServerData serverFromList = serverListService.RecentConnectionsList.FirstOrDefault(data => data.AddressAndPort == addressAndPort);
                if (serverFromList != null && serverFromList.ServerId == serverId)
                {
                    chosenServers = new ChosenServers(serverFromList);
                    return true;
                }
            }

            // A missing serverName leaves the name as an empty string.
            string host = string.Empty;
            if (options.IsDefined("serverName") && options.HasArgument("serverName"))
            {
                if (argumentVersion > 0)
                {
                    host = DecodeFromBase64(options.GetOptionArg("serverName"));
                }
                else
                {
                    host = options.GetOptionArg("serverName");
                }
            }

            bool isCurrentWindowUser = false;
            if (options.IsDefined("isUsingCurrentUser") && options.HasArgument("isUsingCurrentUser"))
            {
                // bool.TryParse accepts "true" or "false" in any letter case; anything else leaves
                // the flag false.
                if (!bool.TryParse(options.GetOptionArg("isUsingCurrentUser"), out isCurrentWindowUser))
                {
                    isCurrentWindowUser = false;
                }
            }

            bool isSaveCredentials = false;
            if (options.IsDefined("isSavingCredentials") && options.HasArgument("isSavingCredentials"))
            {
                if (!bool.TryParse(options.GetOptionArg("isSavingCredentials"), out isSaveCredentials))
                {
                    isSaveCredentials = false;
                }
            }

            string userName = string.Empty;
            if (options.IsDefined("userName") && options.HasArgument("userName"))
            {
                if (argumentVersion > 0)
                {
                    userName = DecodeFromBase64(options.GetOptionArg("userName"));
                }
                else
                {
                    userName = options.GetOptionArg("userName");
                }
            }

            string password = string.Empty;
            if (options.IsDefined("password") && options.HasArgument("password"))
            {
                if (argumentVersion > 0)
                {
                    password = DecodeFromBase64(options.GetOptionArg("password"));
                }
                else
                {
                    password = options.GetOptionArg("password");
                }
            }

            // The new entry gets the parsed ServerId, or ServerId.Empty when no serverid option
            // was given.
            ServerData serverData = new ServerData
            {
                AddressAndPort = addressAndPort,
                ServerId = serverId,
                Name = host,
                IsUsingCurrentUser = isCurrentWindowUser,
                IsSavingCredentials = isSaveCredentials,
                UserName = userName,
                Password = password
            };

            chosenServers = new ChosenServers(serverData);

            return true;
        }

        public bool TryGetInitialServerFromSettings(out ChosenServers chosenServers)
        {
            chosenServers = null;

            // The list is fetched twice with the same false argument: once to test for any entry,
            // and once to wrap.
            if (lastUsedServersService.GetLastUsedServers(false).Any())
            {
                chosenServers = new ChosenServers(lastUsedServersService.GetLastUsedServers(false));
                return true;
            }

            return false;
        }

        public bool TryGetInitialServersFromTempFile(out PreviousSessionData previousSessionData)
        {
            previousSessionData = null;
            CommandLineOptions options = applicationArgumentService.CommandLineOptions;

            // When the option is absent this returns false; otherwise the serializer's return
            // value and out value are passed through unchanged.
            if (options.IsDefined("previousServersPath") && options.HasArgument("previousServersPath"))
            {
                string filePath = options.GetOptionArg("previousServersPath");
                return previousSessionDataJsonSerializer.TryReadFromFile(filePath, out previousSessionData);
            }
            return false;
        }

        /// <summary>
        /// This and the next two queries delegate unchanged to the last-used servers service.
        /// </summary>
        public bool IsSomeLastUsedServersRemoteAccessV2Servers()
        {
            return lastUsedServersService.IsSomeLastUsedServersRemoteAccessV2Servers();
        }

        public bool IsSomeLastUsedServersRemoteAccessServers()
        {
            return lastUsedServersService.IsSomeLastUsedServersRemoteAccessServers();
        }

        public bool IsIncludeRemoteServersSelected()
        {
            return lastUsedServersService.IsIncludeRemoteServersSelected();
        }

        /// <summary>
        /// The local entry uses the current Windows user and has credential saving turned on.
        /// </summary>
        public ChosenServers CreateLocalServerData()
        {
            ServerData localData = new ServerData();
            localData.UseLocalServer();
            localData.IsUsingCurrentUser = true;

            localData.IsSavingCredentials = true;
            return new ChosenServers(localData);
        }
        /// <summary>
        /// Throws FormatException for text that is not valid Base64. Invalid UTF-8 bytes are turned
        /// into replacement characters rather than throwing.
        /// </summary>
        private static string DecodeFromBase64(string argument)
        {
            var tokenArray = Convert.FromBase64String(argument);
            return Encoding.UTF8.GetString(tokenArray);
        }
    }
}
