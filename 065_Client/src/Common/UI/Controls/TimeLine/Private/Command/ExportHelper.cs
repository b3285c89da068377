/*
 * Matching checks that decide whether an export entry corresponds to a timeline event or a smart
 * search result. In each method, two nulls count as a match so that a reset timeline still
 * compares equal, and exactly one null is never a match.
 */
using System;
using Client.Recording.Export;
using Client.SmartSearch;

namespace Client.Common.UI.Controls.TimeLine.Private.Command
{
    internal class ExportHelper
    {
        public static bool IsSameOrLarger(ExportRecordingViewModel export, EventModel ev, DateTime? limitStart, DateTime? limitEnd)
        {
            if(ev == null && export == null)
            {
                return true; // Needed in case timeline is reset.
            }
            if(ev == null || export == null)
            {
                return false;
            }
            // The event range is narrowed to the limits only when both limits are given. Example:
            // an event from 10:00 to 10:30 with limits 10:05 to 10:40 gives start 10:05, since the
            // limit start is later. It gives end 10:30, since the limit end is past the event end.
            var start = limitStart != null && limitEnd != null && limitStart >= ev.StartInPage ? limitStart.Value : ev.StartInPage;
            var end = limitStart != null && limitEnd != null && limitEnd <= ev.EndInPage ? limitEnd.Value : ev.EndInPage;
            // A true result needs the same event type and the same camera, and the export must lie
            // within the computed start and end, bounds included.
            if(export.EventModel?.EventType == ev.EventType)
            {
                if(export.EventModel?.Camera == ev.Camera && export.Start >= start)
                {
                    return export.End <= end;
                }
            }
            return false;
        }

        public static bool IsSame(ExportRecordingViewModel export, SmartSearchResultModel smart)
        {
            if (smart == null && export == null)
            {
                return true; // Needed in case timeline is reset.
            }
            if (smart == null || export == null)
            {
                return false;
            }
            // True when the export begins between the result's ExportStart and Start and ends
            // between its End and ExportEnd. This means it covers the hit but stays inside the
            // export window.
            return export.EventModel?.Camera == smart.Camera && export.Start <= smart.Start
                   && export.Start >= smart.ExportStart && export.End >= smart.End
                   && export.End <= smart.ExportEnd;
        }

        public static bool IsSameOrLarger(ExportRecordingViewModel export, SmartSearchResultModel smart)
        {
            if (smart == null && export == null)
            {
                return true; // Needed in case timeline is reset.
            }
            if (smart == null || export == null)
            {
                return false;
            }
            // Unlike IsSame, no outer bound applies here, so any same-camera export that fully
            // spans Start to End matches.
            return export.EventModel?.Camera == smart.Camera 
                && export.Start <= smart.Start
                && export.End >= smart.End;
        }
    }
}
