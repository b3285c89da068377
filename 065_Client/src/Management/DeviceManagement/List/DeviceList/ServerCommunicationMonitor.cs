/*
 * Counts open server requests with atomic operations, and IsCommunicatingWithAnyServer is true
 * while that count is above zero. Every increment and decrement raises the change event, even when
 * the boolean does not flip. Calls must be paired so the count returns to zero.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Extensions;
using System;
using System.Threading;

namespace Client.Management.DeviceManagement.List.DeviceList
{
    [SingleInstance]
	public class ServerCommunicationMonitor : IServerCommunicationMonitor
	{
		private long nbrOfOpenRequestsToServer;

		public event EventHandler<EventArgs> IsCommunicatingWithAnyServerChanged;

		public bool IsCommunicatingWithAnyServer => Interlocked.Read(ref nbrOfOpenRequestsToServer) > 0;

		public void IncrementOpenServerRequests()
		{
			Interlocked.Increment(ref nbrOfOpenRequestsToServer);
			OnIsCommunicatingWithAnyServerChanged(EventArgs.Empty);
		}

		public void DecrementOpenServerRequests()
		{
			// An unmatched decrement drives the count negative, which keeps the property false
			// through later increments.
			Interlocked.Decrement(ref nbrOfOpenRequestsToServer);
			OnIsCommunicatingWithAnyServerChanged(EventArgs.Empty);
		}

		protected virtual void OnIsCommunicatingWithAnyServerChanged(EventArgs e) =>
			RaiseEvent(IsCommunicatingWithAnyServerChanged, e);

		private void RaiseEvent<T>(EventHandler<T> eventHandler, T eventArgs) where T : EventArgs =>
			eventHandler?.Invoke(this, eventArgs);
	}
}
