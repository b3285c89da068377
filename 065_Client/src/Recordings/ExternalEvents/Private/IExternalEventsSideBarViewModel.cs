using System.Windows.Input;

namespace Client.Recordings.ExternalEvents.Private
{
    using System;
    using System.ComponentModel;
    using System.Threading.Tasks;

    /// <summary>
    /// Interface for ExternalEventsSideBarViewModel.
    /// </summary>
    internal interface IExternalEventsSideBarViewModel
    {
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets the result list.
        /// </summary>
        ExternalEventsResultList Results { get; set; }

        /// <summary>
        /// Gets or sets the selected result.
        /// </summary>
        ExternalEventResultModel SelectedResult { get; set; }

        /// <summary>
        /// Gets the Search command.
        /// </summary>
        ICommand SearchCommand { get; }

        /// <summary>
        /// Gets or sets the search text.
        /// </summary>
        String SearchText { get; set; }

        /// <summary>
        /// Gets the Cancel command.
        /// </summary>
        ICommand CancelCommand { get; }

        /// <summary>
        /// Gets the GoTo command.
        /// </summary>
        ICommand GoToCommand { get; }
        
        /// <summary>
        /// Gets the ResultCountString.
        /// </summary>
        String ResultCountString { get; }

        /// <summary>
        /// Gets a value indicating whether a search is started.
        /// </summary>
        Boolean IsSearching { get; }

        /// <summary>
        /// Gets or sets the StartDateTime.
        /// </summary>
        DateTime StartDateTime { get; set; }

        /// <summary>
        /// Gets or sets the EndDateTime.
        /// </summary>
        DateTime EndDateTime { get; set; }

        /// <summary>
        /// Gets the CalendarEndDate.
        /// </summary>
        DateTime CalendarEndDate { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the StartDate popup is open.
        /// </summary>
        Boolean IsShowingStartPopup { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the EndDate popup is open.
        /// </summary>
        Boolean IsShowingEndPopup { get; set; }

        /// <summary>
        /// Clears the search settings.
        /// </summary>
        void Clear();

        /// <summary>
        /// Starts a search.
        /// </summary>
        /// <param name="configuration">The external events configuration to search with.</param>
        Task SearchAsync(ExternalEventsConfiguration configuration);
    }
}
