/*
 * Gives each timeline filter a localized display name. The six event-based filters reuse the event
 * type resource strings, while smart search and bookmarks use their own. Any unlisted value throws
 * ArgumentOutOfRangeException.
 */
using System;
using Client.Properties;
using Client.Common.UI.Controls.TimeLine.TimelineFilter;

namespace Client.Common.UI.Controls.TimeLine
{
	public static class FilterTypeExtensions
	{
		public static string GetFilterTypeName(this FilterType type)
		{
			switch (type)
			{
				// These are the two filters with no matching event type, so their labels come from
				// outside the EventModel_EventType resource group.
				case FilterType.SmartSearch:
					return Resources.SmartSearch;
				case FilterType.Bookmarks:
					return Resources.Bookmark_Title;
				case FilterType.External:
					return Resources.EventModel_EventType_External;
				case FilterType.FailOver:
					return Resources.EventModel_EventType_FailOver;
				case FilterType.Event:
					return Resources.EventModel_EventType_Event;
				case FilterType.Motion:
					return Resources.EventModel_EventType_Motion;
				case FilterType.Manual:
					return Resources.EventModel_EventType_Manual;
				case FilterType.Continuous:
					return Resources.EventModel_EventType_Continuous;
				default:
					throw new ArgumentOutOfRangeException(nameof(type));
			}
		}
	}
}
