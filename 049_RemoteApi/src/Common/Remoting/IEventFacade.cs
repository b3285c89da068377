/*
 * Declares a two-call service contract; each call takes a server Uri, an IRemoteResults<Data> sink
 * through which events come back, and a CancellationToken.
 */
namespace WindowsClientApi.Common.Remoting
{
	using Telvonex.Remoting.Common;
	using Telvonex.Remoting.Wcf.Verifier;
	using WindowsClientApi.Common.Remoting;
	using System;
	using System.CodeDom.Compiler;
	using System.Diagnostics.CodeAnalysis;
	using System.ServiceModel;
	using System.Threading.Tasks;

	[ServiceContract()]
	[Acm]
	public interface IEventSubscriptionFacade
	{
		Task GetEventsAsync(Uri uri, IRemoteResults<Data> events, System.Threading.CancellationToken ct);
		Task RegisterEventHandlerAsync(Uri uri, IRemoteResults<Data> events, System.Threading.CancellationToken ct);
	}
}
