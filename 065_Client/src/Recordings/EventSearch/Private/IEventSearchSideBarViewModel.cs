namespace Client.Recordings.EventSearch.Private
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm.ConcurrentObservableCollection;

    /// <summary>
    /// What callers use of <see cref="EventSearchSideBarViewModel"/>.
    /// </summary>
    internal interface IEventSearchSideBarViewModel
    {
        IConcurrentObservableCollection<EventSearchResultModel> Results { get; }

        EventSearchResultModel SelectedResult { get; set; }

        string SearchText { get; set; }

        ICommand SearchCommand { get; }

        ICommand CancelCommand { get; }

        ICommand GoToCommand { get; }

        string ResultCountString { get; }

        bool IsSearching { get; }

        DateTime? StartDateTime { get; set; }

        DateTime? EndDateTime { get; set; }

        DateTime CalendarEndDate { get; }

        bool IsShowingStartPopup { get; set; }

        bool IsShowingEndPopup { get; set; }

        void Clear();

        void Cancel();

        Task SearchAsync(EventSearchConfiguration configuration);
    }
}
