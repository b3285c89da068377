/*
 * Records which servers a log-on targets and how they were chosen. The choice is either one
 * server, marked local or remote by its flag, or a collection of last-used servers, or a named
 * server list whose entries are copied into ServerData. IsSingleServer uses LogOnType to decide
 * whether GetSingleServerData may be called. ToString uses the same check to pick a one-server
 * format or a listed format.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Client.Configuration.Application.ServerLists;
using Client.Configuration.Application.Settings.Servers;
using CA.Core.Text;

namespace Client.Application.LogOn.Private.UI
{
	public class ChosenServers
	{
		public ChosenServers()
		{
			LogOnType = LogOnType.Unknown;
		}

		public ChosenServers(ServerData serverData)
		{
			LogOnType = serverData.IsUsingLocalServer ? LogOnType.LocalServer : LogOnType.RemoteServer;
			ServerData = new[] { serverData };
			ServerList = null;
		}

		public ChosenServers(IEnumerable<ServerData> serverDataCollection)
		{
			LogOnType = LogOnType.LastUsedServers;
			ServerData = serverDataCollection;
			ServerList = null;
		}

		public ChosenServers(ServerList serverList)
		{
			LogOnType = LogOnType.ServerList;
			ServerData = serverList.ToList();
			ServerList = serverList;
		}

		public LogOnType LogOnType { get; private set; }

		public ServerList ServerList { get; private set; }
		public IEnumerable<ServerData> ServerData { get; private set; }

		public ServerData GetSingleServerData()
		{
			// Throws unless there is exactly one entry. An empty last-used collection fails here;
			// IsSingleServer returns false for it.
			return ServerData.Single();
		}

		public bool IsSingleServer()
		{
			switch (LogOnType)
			{
				case LogOnType.LocalServer:
				case LogOnType.RemoteServer:
					return true;
				case LogOnType.ServerList:
					return false;
				case LogOnType.LastUsedServers:
					// A last-used collection counts as single only when it has exactly one entry.
					// A server list is never single, even when it holds one entry.
					return ServerData.Count() == 1;
				// The default case also covers the Unknown type set by the parameterless
				// constructor, so IsSingleServer and ToString throw on such an instance.
				default:
					throw Asserter.FailException("Unknown LogOnType {0}", LogOnType);
			}
		}

		public override string ToString()
		{
			if (IsSingleServer())
			{
				return Format.Text(
					"LogOnType is {0}, server id={1}, address={2}",
					LogOnType,
					GetSingleServerData().ServerId,
					GetSingleServerData().AddressAndPort);
			}

			return Format.Text(
				"LogOnType is {0}, number of servers={1}\n{2}",
				LogOnType,
				ServerData.Count(),
				Format.List(ServerData.Select(s => Format.Values(s.ServerId, s.AddressAndPort))));
		}
	}
}
