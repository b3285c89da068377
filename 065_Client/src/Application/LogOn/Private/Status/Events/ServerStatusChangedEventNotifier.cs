/*
 * Passes server status changes to one callback, batching the bursts. The first change in a quiet
 * period is sent at once and opens a window that lasts as long as the delay from
 * IServerStatusChangedEventNotifierDelays. Changes that arrive during the window are queued. When
 * the delay ends, SendServerStatusChanged sends the queued changes as one batch and closes the
 * window. The flag, the queue and the pending task are shared, and all of them are touched only
 * under serverStatusChangedLock. The callback also runs under that lock.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Client.Application.LogOn.Private.Status.Events
{
	[SingleInstance]
	internal class ServerStatusChangedEventNotifier : IServerStatusChangedEventNotifier
	{
		private readonly IServerStatusChangedEventNotifierDelays serverStatusChangedEventNotifierDelays;
		private readonly Action<ServerStatusChangedEventArgs> serverStatusChangedAction;

		/// <summary>
		/// Set while a window is open; while it is set, incoming changes go to the queue instead of
		/// the callback.
		/// </summary>
		private bool serverStatusChangedEventQueueActive;
		private readonly List<ServerStatusChange> serverStatusChangedQueue = [];
		private readonly object serverStatusChangedLock = new();
		/// <summary>
		/// Starts out completed; each direct send replaces it with the delay plus flush, and queued
		/// callers await that task.
		/// </summary>
		private Task serverStatusChangedTask = TaskBuilder.FromIsCompleted();

		public ServerStatusChangedEventNotifier(
			IServerStatusChangedEventNotifierDelays serverStatusChangedEventNotifierDelays,
			Action<ServerStatusChangedEventArgs> serverStatusChangedAction)
		{
			this.serverStatusChangedEventNotifierDelays = serverStatusChangedEventNotifierDelays;
			this.serverStatusChangedAction = serverStatusChangedAction;
		}

		public async Task NotifyServerStatusChangedAsync(ServerStatusChange serverStatusChange)
		{
			Task queueTask;
			lock (serverStatusChangedLock)
			{
				if (!serverStatusChangedEventQueueActive)
				{
					Log.Debug("Sending ServerStatusChanged event directly for {0}", serverStatusChange.AddressAndPort);
					serverStatusChangedAction(new([serverStatusChange]));
					// The continuation runs SendServerStatusChanged once the delay task ends,
					// whatever its outcome.
					serverStatusChangedTask = serverStatusChangedEventNotifierDelays.ServerStatusChangedDelayAsync().ContinueWith(_ => SendServerStatusChanged());
					serverStatusChangedEventQueueActive = true;
					return;
				}

				Log.Debug("Queuing ServerStatusChanged event for {0}", serverStatusChange.AddressAndPort);
				serverStatusChangedQueue.Add(serverStatusChange);
				serverStatusChangedEventQueueActive = true;
				queueTask = serverStatusChangedTask;
			}

			// Awaited outside the lock, so a queued caller resumes only after its change has gone
			// out in the batch. Example: with a 2000 ms delay, changes at 0, 0.5 and 1 s give one
			// send at 0 and one batch of two at about 2 s.
			await queueTask;
		}

		private void SendServerStatusChanged()
		{
			ServerStatusChange[] serverStatusChangedQueueCopy;
			lock (serverStatusChangedLock)
			{
				// The flag is cleared and the batch sent under the lock, as a direct send is, so a
				// change arriving during the batch send is sent at once after it. If nothing was
				// queued, the window just closes.
				serverStatusChangedEventQueueActive = false;
				serverStatusChangedQueueCopy = [.. serverStatusChangedQueue];
				serverStatusChangedQueue.Clear();

				if (serverStatusChangedQueueCopy.Any())
				{
					Log.Debug("Sending {0} ServerStatusChanged events from the queue", serverStatusChangedQueueCopy.Count());
					serverStatusChangedAction(new(serverStatusChangedQueueCopy));
				}
			}
		}
	}
}
