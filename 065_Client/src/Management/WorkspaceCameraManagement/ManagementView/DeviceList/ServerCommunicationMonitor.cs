/*
 * Tracks how many server requests are open with an atomic counter and reports whether any is.
 * Callers must pair every IncrementOpenServerRequests with one DecrementOpenServerRequests; both
 * raise the change event every time, even when the answer stays true, as when the count goes from
 * 1 to 2.
 */
using System;
using System.Threading;

using Telvonex.Core.DependencyInjection;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList {
	/// <inheritdoc cref="IServerCommunicationMonitor"/>
	/// <summary>
	/// A connection is counted as open until the requested operation is complete. 
	/// </summary>
	[SingleInstance]
	public class ServerCommunicationMonitor : IServerCommunicationMonitor {
		private long nbrOfOpenRequestsToServer;
		
		/// <inheritdoc cref="IServerCommunicationMonitor"/>
		public event EventHandler<EventArgs> IsCommunicatingWithAnyServerChanged;

		/// <inheritdoc cref="IServerCommunicationMonitor"/>
		public bool IsCommunicatingWithAnyServer {
			get {
				return Interlocked.Read(ref this.nbrOfOpenRequestsToServer) > 0;
				}
			}

		/// <inheritdoc cref="IServerCommunicationMonitor"/>
		public void IncrementOpenServerRequests() {
			Interlocked.Increment(ref this.nbrOfOpenRequestsToServer);
			// Handlers run synchronously on the calling thread, and a handler that reads
			// IsCommunicatingWithAnyServer sees the current count, which concurrent callers may
			// already have changed.
			OnIsCommunicatingWithAnyServerChanged(EventArgs.Empty);
			}

		/// <inheritdoc cref="IServerCommunicationMonitor"/>
		public void DecrementOpenServerRequests() {
			// There is no lower bound: an unmatched decrement makes the count negative, and the
			// property then reads false until enough increments bring it above zero.
			Interlocked.Decrement(ref this.nbrOfOpenRequestsToServer);
			OnIsCommunicatingWithAnyServerChanged(EventArgs.Empty);
			}

		protected virtual void OnIsCommunicatingWithAnyServerChanged(EventArgs e) {
			RaiseEvent(this.IsCommunicatingWithAnyServerChanged, e);
			}
		
		private void RaiseEvent<T>(EventHandler<T> eventHandler, T eventArgs) where T : EventArgs {
			if (eventHandler != null) {
				eventHandler(this, eventArgs);
				}
			}
		}
	}
