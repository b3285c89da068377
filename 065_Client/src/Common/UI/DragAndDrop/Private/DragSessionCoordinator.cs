/*
 * Tracks nested drag sessions and tells registered participants when the outermost one starts and
 * ends. sessionDepth counts open sessions; only going from 0 to 1 calls OnDragSessionStarted and
 * only returning to 0 calls OnDragSessionEnded, so nested drags notify once. Participants added or
 * removed mid-session are started or ended at once. Every public entry asserts dispatcher access,
 * keeping the list and counter on one thread.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;

namespace Client.Common.UI.DragAndDrop.Private;

[SingleInstance]
internal class DragSessionCoordinator : IDragSessionCoordinator
{
	private readonly IDispatcherService dispatcherService;
	private readonly List<IDragSessionParticipant> participants = new();
	private int sessionDepth;

	public DragSessionCoordinator(IDispatcherService dispatcherService)
	{
		this.dispatcherService = dispatcherService;
	}

	public void AddParticipant(IDragSessionParticipant participant)
	{
		Asserter.Requires(dispatcherService.CheckAccess());
		if (sessionDepth > 0)
		{
			participant.OnDragSessionStarted();
		}

		participants.Add(participant);
	}

	public IDisposable BeginSession()
	{
		Asserter.Requires(dispatcherService.CheckAccess());
		sessionDepth++;
		if (sessionDepth > 1)
		{
			return new DragSession(this);
		}

		// If a participant throws while starting, the depth is undone and only those already
		// started are ended before rethrowing.
		var startedParticipants = new List<IDragSessionParticipant>();
		try
		{
			// ToArray snapshots the list, so a callback that adds or removes participants does not
			// break the loop.
			foreach (var participant in participants.ToArray())
			{
				participant.OnDragSessionStarted();
				startedParticipants.Add(participant);
			}
		}
		catch (Exception ex) when (ex.IsNotFatal())
		{
			sessionDepth--;
			foreach (var participant in startedParticipants)
			{
				EndParticipant(participant);
			}

			throw;
		}

		return new DragSession(this);
	}

	public void RemoveParticipant(IDragSessionParticipant participant)
	{
		Asserter.Requires(dispatcherService.CheckAccess());
		// Unknown participants, and removals outside a session, are not notified; removal at depth
		// 2 ends the participant immediately.
		if (!participants.Remove(participant) || sessionDepth == 0)
		{
			return;
		}

		EndParticipant(participant);
	}

	internal void EndSession()
	{
		Asserter.Requires(dispatcherService.CheckAccess());
		sessionDepth--;
		if (sessionDepth > 0)
		{
			return;
		}

		foreach (var participant in participants.ToArray())
		{
			EndParticipant(participant);
		}
	}

	/// <summary>
	/// Failures are logged rather than thrown, so one participant cannot stop the others from being
	/// ended.
	/// </summary>
	private void EndParticipant(IDragSessionParticipant participant)
	{
		try
		{
			participant.OnDragSessionEnded();
		}
		catch (Exception ex) when (ex.IsNotFatal())
		{
			Log.Error($"A drag session participant failed to restore itself: {ex}");
		}
	}
}
