using System;
using System.Windows.Controls;

namespace Client.Common.UI.UIHelpers
{
    /// <summary>
    /// Small helpers shared by list views and time columns.
    /// </summary>
    public static class CommonGuiMethods
    {
        /// <summary>
        /// Times from the server are UTC; an unspecified kind is taken as UTC, a local time is returned as it is.
        /// </summary>
        public static DateTime ConvertToLocalTime(DateTime time)
        {
            return time.ToLocalTime();
        }

        /// <summary>
        /// No time stays no time.
        /// </summary>
        public static DateTime? ConvertToLocalTime(DateTime? time)
        {
            return time?.ToLocalTime();
        }

        /// <summary>
        /// Scrolls the list view back to its first row.
        /// </summary>
        public static void ScrollToTop(ListView listView)
        {
            listView.FindVisualChild<ScrollViewer>()?.ScrollToTop();
        }
    }
}
