/*
 * Flattens overlapping recordings into a sequence of non-overlapping pieces by sweeping over their
 * start and end points. Each step takes whichever point comes first and updates the set of ongoing
 * recordings, which is kept in priority order. The first entry of that set is the best recording.
 * Whenever the best changes, the previous best is cut into a new piece. The piece runs from the
 * later of its own start and the last piece's end, up to the current point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Configuration.Cameras.ScheduledExport.Data;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private.Video
{
	/// <summary>
	/// SingleRecordingTimelineBuilder will go through the across-the-board recordings,
	/// and produce a list of recordings one continuous piece of video that does not
	/// overlap and has no "gaps" in it.
	/// </summary>
	public static class SingleRecordingTimelineBuilder
	{
		public static IEnumerable<RecordingViewModel> BuildTimeline(IEnumerable<RecordingViewModel> recordings)
		{
			IList<RecordingViewModel> result = new List<RecordingViewModel>();

			IEnumerable<RecordingViewModel> endOfRecordings = SortByEndTimeDesc(recordings);
			IEnumerable<RecordingViewModel> startOfRecordings = SortByStartTimeDesc(recordings);

			// The Stack constructor pushes the descending lists in order, so the earliest start
			// and the earliest end are on top.
			Stack<RecordingViewModel> startOfRecordingsStack = new Stack<RecordingViewModel>(startOfRecordings);
			Stack<RecordingViewModel> endOfRecordingsStack = new Stack<RecordingViewModel>(endOfRecordings);

			SortedSet<RecordingViewModel> ongoingRecordings = new SortedSet<RecordingViewModel>(new RecordingPriorityComparer());
			RecordingViewModel currentBest = null;

			while (endOfRecordingsStack.Any())
			{
				currentBest = HandleNextTimelineStop(startOfRecordingsStack, endOfRecordingsStack, ongoingRecordings, currentBest, result);
			}
			return result;
		}

		private static RecordingViewModel HandleNextTimelineStop(Stack<RecordingViewModel> startOfRecordings, Stack<RecordingViewModel> endOfRecordings, SortedSet<RecordingViewModel> ongoing, RecordingViewModel currentBest, IList<RecordingViewModel> result)
		{
			NextUp nextClosest = GetNextEventOnTimeline(startOfRecordings, endOfRecordings);
			RecordingViewModel potentialBest;
			DateTime positionOnTimeline;

			if (nextClosest == NextUp.StartOfRecording)
			{
				RecordingViewModel stoppedAt = startOfRecordings.Pop();

				ongoing.Add(stoppedAt);
				// The first entry under RecordingPriorityComparer is the highest-priority ongoing
				// recording.
				potentialBest = ongoing.FirstOrDefault();

				positionOnTimeline = stoppedAt.StartTime;
			}
			else
			{
				RecordingViewModel stoppedAt = endOfRecordings.Pop();

				ongoing.Remove(stoppedAt);
				potentialBest = ongoing.FirstOrDefault();

				positionOnTimeline = stoppedAt.EndTime;
			}

			// Example: A (10:00–11:00) is best, and B, of higher priority, runs 10:20–10:40. The
			// result is the pieces A 10:00–10:20, B 10:20–10:40 and A 10:40–11:00.
			return SwapToNewBest(currentBest, potentialBest, positionOnTimeline, result);
		}

		private static RecordingViewModel SwapToNewBest(RecordingViewModel currentBest, RecordingViewModel newBest, DateTime positionOnTimeline, IList<RecordingViewModel> result)
		{
			// With no current best, the new best simply takes over. Its piece start is worked out
			// later, from its own start or the end of the last piece.
			if (currentBest == null) { return newBest; }
			if (newBest == currentBest) { return currentBest; }

			// Nothing is ongoing any more, so the current best is closed at its own end time.
			if (newBest == null)
			{
				EndCurrentRecording(currentBest, currentBest.EndTime, result);
				return null;
			}

			EndCurrentRecording(currentBest, positionOnTimeline, result);
			return newBest;
		}

		private static NextUp GetNextEventOnTimeline(Stack<RecordingViewModel> startOfRecordings, Stack<RecordingViewModel> endOfRecordings)
		{
			if (startOfRecordings.Any() == false)
			{
				return NextUp.EndOfRecording;
			}

			RecordingViewModel nextStart = startOfRecordings.Peek();
			RecordingViewModel nextEnd = endOfRecordings.Peek();

			// A start at the same instant as an end is taken first, so a recording that begins
			// exactly when another ends joins the set before the other leaves.
			return nextStart.StartTime <= nextEnd.EndTime ? NextUp.StartOfRecording : NextUp.EndOfRecording;
		}

		private static void EndCurrentRecording(RecordingViewModel currentBest, DateTime endTime, IList<RecordingViewModel> result)
		{
			DateTime start = GetStartTimeOfCurrentBlock(result, currentBest);

			// Zero-length pieces are skipped, such as when the best changes at the instant its
			// block would begin.
			if (start == endTime)
			{
				return;
			}

			RecordingViewModel newRecording = CreateNewRecording(currentBest, start, endTime);
			result.Add(newRecording);
		}

		private static DateTime GetStartTimeOfCurrentBlock(IList<RecordingViewModel> result, RecordingViewModel currentBest)
		{
			DateTime start;

			// A piece starts where the last piece ended if that is later than the recording's own
			// start, so pieces never overlap.
			if (result.Any() && result.Last().EndTime > currentBest.StartTime)
			{
				start = result.Last().EndTime;
			}
			else
			{
				start = currentBest.StartTime;
			}

			return start;
		}

		private static RecordingViewModel CreateNewRecording(RecordingViewModel currentBlock, DateTime startTime, DateTime endTime)
		{
			// A new view model over the same underlying recording, bounded to the piece.
			return new RecordingViewModel(currentBlock.Recording) { StartTime = startTime, EndTime = endTime };
		}

		private static IEnumerable<RecordingViewModel> SortByStartTimeDesc(IEnumerable<RecordingViewModel> recordings)
		{
			// OrderBy is stable, so after Reverse and the stack push, recordings with equal times
			// are handled in their input order.
			return recordings.OrderBy(x => x.StartTime).Reverse().Evaluate();
		}

		private static IEnumerable<RecordingViewModel> SortByEndTimeDesc(IEnumerable<RecordingViewModel> recordings)
		{
			return recordings.OrderBy(x => x.EndTime).Reverse().Evaluate();
		}
	}
}
