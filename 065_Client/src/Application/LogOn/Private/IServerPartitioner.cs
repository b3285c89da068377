/*
 * Groups server connect data into lists that share a user name.
 */
using Telvonex.ClientCommunication.Servers;

namespace Client.Application.LogOn.Private
{
	internal interface IServerPartitioner
	{
		List<List<ServerConnectData>> GroupServersByUserName(IList<ServerConnectData> servers);
	}
}
