/*
 * Declares a contract whose one call hands the server four IRemoteResults sinks, one each for
 * server added, removed, status changed and address changed events. Unlike the other contracts
 * here, it takes no CancellationToken.
 */
namespace WindowsClientApi.Common.ServerManagement
{
	using Telvonex.Remoting.Wcf.Verifier;
	using WindowsClientApi.Common;
	using WindowsClientApi.Common.ServerManagement;
	using WindowsClientApi.Common.ServerManagement.Dtos;
	using System.CodeDom.Compiler;
	using System.Diagnostics.CodeAnalysis;
	using System.ServiceModel;
	using System.Threading.Tasks;

	[ServiceContract()]
	[Acm]
	public interface IServerNotificationsFacade
	{
		Task StartReceivingEventsAsync(IRemoteResults<ServerAddedEventArgsDto> serverAddedEvt, IRemoteResults<ServerRemovedEventArgsDto> serverRemovedEvt, IRemoteResults<ServerStatusChangedEventArgsDto> statusChangedEvt, IRemoteResults<ServerAddressChangedEventArgsDto> serverAddressChangedEvt);
	}
}
