/*
 * Orders two alarm rows for a sortable list view, using the column and direction held in the
 * ListViewComparer base. Time compares timestamps, while Title, Message and Sender compare strings
 * by current culture.
 */
using System;
using System.ComponentModel;
using Client.Common.UI.UIHelpers;
using Client.Application.Alarms;

namespace Client.Logs.WorkspaceLog.Private
{
    public class AlarmComparer : ListViewComparer
    {
        public override int Compare(object x, object y)
        {
            // With no sorting column every pair counts as equal, so the list keeps its order.
            if (SortingColumn == null)
                return 0;

            // Both arguments must be AlarmModel, or the cast throws.
            var x1 = (AlarmModel)x;
            var x2 = (AlarmModel)y;

            switch (GetSortingColumnName())
            {
                case "Time":
                    // Descending negates the result. For 10:00 against 11:00, ascending gives a
                    // negative value and descending a positive one, which puts the later alarm
                    // first.
                    return (ListSortDirection == ListSortDirection.Descending) ? -1 * x1.Timestamp.CompareTo(x2.Timestamp) : x1.Timestamp.CompareTo(x2.Timestamp);

                case "Title":
                    return (ListSortDirection == ListSortDirection.Descending) ? -1 * string.Compare(x1.Title, x2.Title, StringComparison.CurrentCulture) : string.Compare(x1.Title, x2.Title, StringComparison.CurrentCulture);

                case "Message":
                    return (ListSortDirection == ListSortDirection.Descending) ? -1 * string.Compare(x1.Message, x2.Message, StringComparison.CurrentCulture) : string.Compare(x1.Message, x2.Message, StringComparison.CurrentCulture);

                case "Sender":
                    return (ListSortDirection == ListSortDirection.Descending) ? -1 * string.Compare(x1.Sender, x2.Sender, StringComparison.CurrentCulture) : string.Compare(x1.Sender, x2.Sender, StringComparison.CurrentCulture);

                default:
                    // A column without a case here makes the sort fail instead of being ignored.
                    throw new ArgumentException("The column name has no sorting logic");
            }
        }
    }
}
