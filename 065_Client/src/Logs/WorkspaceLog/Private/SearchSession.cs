/*
 * Gathers the batches of logs and alarms for one search session and completes the search's task
 * when the server reports that the search stopped. Both handlers drop events whose session or
 * server id differ, and one lock keeps adding batches and taking the final copy from overlapping.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common.LogHandling;
using WindowsClientApi.Common.LogHandling.Dtos;

namespace Client.Logs.WorkspaceLog.Private
{
	using AlarmDto = WindowsClientApi.Common.AlarmHandling.AlarmDto;

	internal class SearchSession
	{
		private readonly TaskCompletionSource<LogAlarmResult> tcs;
		private readonly CancellationToken ct;
		private readonly Guid sessionId;
		private readonly ServerId serverId;

		private readonly object resultLock = new object();
		private readonly List<LogObjectDto> logs;
		private readonly List<AlarmDto> alarms;

		public SearchSession(TaskCompletionSource<LogAlarmResult> tcs, CancellationToken ct, Guid sessionId, ServerId serverId)
		{
			this.tcs = tcs;
			this.ct = ct;
			this.sessionId = sessionId;
			this.serverId = serverId;
			logs = new List<LogObjectDto>();
			alarms = new List<AlarmDto>();
		}

		public void AddToSearchResult(LogResultRemotingEventArgs e)
		{
			// Once cancellation is requested, later batches are dropped.
			if (ct.IsCancellationRequested)
			{
				return;
			}

			if (e.SessionId != sessionId || e.ServerId != serverId)
			{
				return;
			}

			lock (resultLock)
			{
				logs.AddRange(e.Logs);
				alarms.AddRange(e.Alarms);
			}
		}

		public void EndSearch(SearchStoppedRemotingEventArgs e)
		{
			if (e.SessionId != sessionId || e.ServerId != serverId)
			{
				return;
			}
			Telvonex.Core.Logging.Log.Info("search stopped. IsCompleted=" + e.IsCompleted);
			List<LogObjectDto> resultLogs;
			List<AlarmDto> resultAlarms;

			lock (resultLock)
			{
				// Copies are taken under the lock, so batches that arrive afterwards cannot change
				// the returned lists.
				resultLogs = new List<LogObjectDto>(logs);
				resultAlarms = new List<AlarmDto>(alarms);
			}

			// TrySetResult does nothing if the task was already cancelled or failed.
			tcs.TrySetResult(new LogAlarmResult(resultLogs, resultAlarms));
		}
	}
}
