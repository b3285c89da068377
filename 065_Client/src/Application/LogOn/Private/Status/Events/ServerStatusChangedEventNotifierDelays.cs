/*
 * Gives the notifier its batching window: each call starts a fresh 2000 ms Task.Delay, so the
 * window begins when a direct send happens.
 */
using Telvonex.Core.DependencyInjection;
using System;
using System.Threading.Tasks;

namespace Client.Application.LogOn.Private.Status.Events
{
	[SingleInstance]
	internal class ServerStatusChangedEventNotifierDelays : IServerStatusChangedEventNotifierDelays
	{
		private readonly TimeSpan serverStatusChangedInterval = TimeSpan.FromMilliseconds(2000);

		public Task ServerStatusChangedDelayAsync()
		{
			return Task.Delay(serverStatusChangedInterval);
		}
	}
}
