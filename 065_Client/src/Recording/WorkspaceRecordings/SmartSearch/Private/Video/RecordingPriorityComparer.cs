/*
 * Orders recordings so that the preferred one sorts first. A lower rule-type rank wins:
 * continuous, then motion, event and unknown, with missing rule info counted as unknown. On a tie,
 * the recording that ends later comes first.
 */
using System.Collections.Generic;
using Client.Configuration.Cameras.ScheduledExport.Data;
using WindowsClientApi.Services.RuleHandling;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private.Video
{
	/// <summary>
	/// Compares recordings based on rule type priority.
	/// <seealso cref="Priority"/>
	/// </summary>
	public class RecordingPriorityComparer : IComparer<RecordingViewModel>
	{
		private static readonly IList<RuleType> Priority = new List<RuleType>
		{
			RuleType.Continuous, 
			RuleType.Motion, 
			RuleType.Event, 
			RuleType.Unknown
		};

		public int Compare(RecordingViewModel x, RecordingViewModel y)
		{
			RuleType xRuleType = x.RuleInfo == null ? RuleType.Unknown : x.RuleInfo.RuleType;
			RuleType yRuleType = y.RuleInfo == null ? RuleType.Unknown : y.RuleInfo.RuleType;

			int priority = Priority.IndexOf(xRuleType) - Priority.IndexOf(yRuleType);
			if (priority == 0 && x.EndTime > y.EndTime)
			{
				return -1;
			}
			if (priority == 0 && x.EndTime < y.EndTime)
			{
				return 1;
			}

			// The same type and end time gives 0, which a SortedSet treats as a duplicate.
			return priority;
		}
	}
}
