namespace Client.Recordings.ExternalEvents.Private
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;

    /// <summary>
    /// What callers use of <see cref="ExternalEventsTabViewModel"/>.
    /// </summary>
    internal interface IExternalEventsTabViewModel
    {
        bool IsBeta { get; }

        string Name { get; }

        string LimitedSearchResultTooltip { get; }

        ExternalEventsResultList Results { get; set; }

        ExternalEventResultModel SelectedResult { get; set; }

        string SearchText { get; set; }

        ICommand SearchCommand { get; }

        ICommand CancelCommand { get; }

        ICommand GoToCommand { get; }

        string ResultCountString { get; }

        bool IsSearching { get; }

        bool IsSearchLimitReached { get; }

        DateTime StartDateTime { get; set; }

        DateTime EndDateTime { get; set; }

        DateTime CalendarEndDate { get; }

        bool IsShowingStartPopup { get; set; }

        bool IsShowingEndPopup { get; set; }

        void Clear();

        Task SearchAsync(ExternalEventsConfiguration configuration);
    }
}
