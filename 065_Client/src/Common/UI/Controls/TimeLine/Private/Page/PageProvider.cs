/*
 * Supplies virtualized timeline pages that each cover a fixed span of hours and run backwards in
 * time from one day after the timeline's end date. The page count comes from TimelineHelper, and
 * every page it creates gets the same shared TimelineState.
 */
using System;
using System.Collections.Generic;
using Client.Common.UI.DataVirtualization;

namespace Client.Common.UI.Controls.TimeLine.Private.Page
{
    internal class PageProvider : IItemsProvider<TimelinePageViewModel>
    {
        private readonly Func<TimelinePageViewModel> provider;
        public TimelineState State { get; } = new TimelineState();

        public PageProvider(Func<TimelinePageViewModel> provider)
        {
            this.provider = provider;
        }

        public int FetchCount()
        {
            return TimelineHelper.NumberOfPages;
        }

        public IList<TimelinePageViewModel> FetchRange(int startIndex, int count)
        {
            var pages = new List<TimelinePageViewModel>();

            // If HourRange were 6, startIndex 2 makes the first page end 12 hours before EndDate
            // plus one day, and each later page ends 6 hours earlier.
            var startDate = TimelineHelper.EndDate.AddDays(1).AddHours(-startIndex * TimelineHelper.HourRange);
            for (var i = 0; i < count; i++)
            {
                var page = provider.Invoke();
                page.End = startDate.AddHours(-i * TimelineHelper.HourRange);
                page.Start = page.End.AddHours(-TimelineHelper.HourRange);
                page.State = State;

                pages.Add(page);
            }

            return pages;
        }
    }
}
