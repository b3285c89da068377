/*
 * Builds the user-facing text for a log-on target: a progress sentence for the connecting view and
 * a step sentence used as the credentials heading. Both methods choose among three resource
 * formats in the same way. A single server is shown by its friendly text, a server list by its
 * name, and last-used servers by their count.
 */
using System.Linq;
using Telvonex.Core.Contracts;
using Client.Configuration.Application.Settings.Servers;
using Client.Properties;
using CA.Core.Properties;

namespace Client.Application.LogOn.Private.UI
{
	internal class ConnectionDescriptionService : IConnectionDescriptionService
	{
		public string GetProgressDescription(ChosenServers chosenServers)
		{
			if (chosenServers.IsSingleServer())
			{
				string serverDescription = GetServerFriendlyText(chosenServers.GetSingleServerData());
				return Resources.LogOnPage_SingleServerProgress.FormatUI(serverDescription);
			}

			switch (chosenServers.LogOnType)
			{
				case LogOnType.ServerList:
					return Resources.LogOnPage_ServerListProgress.FormatUI(chosenServers.ServerList.Name);
				case LogOnType.LastUsedServers:
					return Resources.LogOnPage_MultiServerProgress.FormatUI(chosenServers.ServerData.Count());
				default:
					throw Asserter.FailException("Invalid logon type {0}", chosenServers.LogOnType);
			}
		}

		public string GetStepDescription(ChosenServers chosenServers)
		{
			if (chosenServers.IsSingleServer())
			{
				string serverDescription = GetServerFriendlyText(chosenServers.GetSingleServerData());
				return Resources.LogOnPage_SingleServerStep.FormatUI(serverDescription);
			}

			switch (chosenServers.LogOnType)
			{
				case LogOnType.ServerList:
					return Resources.LogOnPage_ServerListStep.FormatUI(chosenServers.ServerList.Name);
				case LogOnType.LastUsedServers:
					return Resources.LogOnPage_MultiServerStep.FormatUI(chosenServers.ServerData.Count());
				default:
					throw Asserter.FailException("Invalid logon type {0}", chosenServers.LogOnType);
			}
		}

		private static string GetServerFriendlyText(ServerData server)
		{
			// Friendly text prefers the server's name, then the this-computer resource when a
			// local server is used, then the address and port. For example, an unnamed remote
			// server shows its address and port.
			if (!string.IsNullOrEmpty(server.Name))
				return server.Name;

			if (server.IsUsingLocalServer)
				return Resources.LogOn_ThisComputer;

			return server.AddressAndPort;
		}
	}
}
