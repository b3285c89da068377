/*
 * Orders two log rows for a sortable list view, using the column and direction from the
 * ListViewComparer base. LocalTimestamp compares timestamps, while Description, Category,
 * UserName, ComputerName, WindowsUser and ServerName compare strings by current culture. Each case
 * computes the ascending result and negates it for descending.
 */
using System;
using System.ComponentModel;
using Client.Common.UI.UIHelpers;

namespace Client.Logs.WorkspaceLog.Private
{
    public class LogComparer : ListViewComparer
    {
        public override int Compare(object x, object y)
        {
            // No sorting column means all rows compare equal, so nothing is reordered.
            if (SortingColumn == null) return 0;

            // Both arguments must be LogModel, or the cast throws.
            var a = (LogModel)x;
            var b = (LogModel)y;

            switch (GetSortingColumnName())
            {
                case "LocalTimestamp":
                    return (ListSortDirection == ListSortDirection.Descending) ? -1 * a.LocalTimestamp.CompareTo(b.LocalTimestamp) : a.LocalTimestamp.CompareTo(b.LocalTimestamp);

                case "Description":
                    // string.Compare puts a null text before any non-null text when ascending, and
                    // after it when descending.
                    return (ListSortDirection == ListSortDirection.Descending) ? -1 * string.Compare(a.Description, b.Description, StringComparison.CurrentCulture) : string.Compare(a.Description, b.Description, StringComparison.CurrentCulture);

                case "Category":
                    return (ListSortDirection == ListSortDirection.Descending) ? -1 * string.Compare(a.Category, b.Category, StringComparison.CurrentCulture) : string.Compare(a.Category, b.Category, StringComparison.CurrentCulture);

                case "UserName":
                    return (ListSortDirection == ListSortDirection.Descending) ? -1 * string.Compare(a.UserName, b.UserName, StringComparison.CurrentCulture) : string.Compare(a.UserName, b.UserName, StringComparison.CurrentCulture);

                case "ComputerName":
                    return (ListSortDirection == ListSortDirection.Descending) ? -1 * string.Compare(a.ComputerName, b.ComputerName, StringComparison.CurrentCulture) : string.Compare(a.ComputerName, b.ComputerName, StringComparison.CurrentCulture);

                case "WindowsUser":
                    return (ListSortDirection == ListSortDirection.Descending) ? -1 * string.Compare(a.WindowsUser, b.WindowsUser, StringComparison.CurrentCulture) : string.Compare(a.WindowsUser, b.WindowsUser, StringComparison.CurrentCulture);

                case "ServerName":
                    return (ListSortDirection == ListSortDirection.Descending) ? -1 * string.Compare(a.ServerName, b.ServerName, StringComparison.CurrentCulture) : string.Compare(a.ServerName, b.ServerName, StringComparison.CurrentCulture);

                default:
                    // A column name outside these seven cases throws, so a new sortable column
                    // needs its own case here.
                    throw new ArgumentException("The column name has no sorting logic");
            }
        }
    }
}
