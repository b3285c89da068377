using System;
using System.Threading.Tasks;
using Telvonex.Core.Threading;
using Client.Views.Data;

namespace Client.Views.Navigation
{
    /// <summary>
    /// Provides GUI-ViewModels for different LayoutItems
    /// </summary>
    public interface IViewModelService
    {
        /// <summary>
        /// Raised when the current view changes, whether by ChangeCurrentView or by a layout
        /// update.
        /// </summary>
        event EventHandler< EventArgs > ViewUpdated;

        /// <summary>
        /// Gets the current view
        /// </summary>
        ViewBase CurrentView { get; }

        /// <summary>
        /// Gets the task throttler used to handle quick changes in views
        /// </summary>
        TaskThrottler Throttler { get; }

        /// <summary>
        /// Provides GUI-ViewModel for a LayoutItem
        /// </summary>
        /// <param name="item">Item to create view for</param>
        /// <param name="parent">Parent of the item</param>
        /// <param name="tabId">The tab id this view model belongs to</param>
        /// <param name="isEditMode">If the view will be placed in edit mode</param>
        /// <returns>View or null if not found</returns>
        Task< ViewBase > ProvideAsync( LayoutItem item, ViewBase parent, Guid tabId, bool isEditMode = false );

        /// <summary>
        /// As of now, unsubscribes from event for when a layout updates and notifies the address in the browser.
        /// </summary>
        void Unsubscribe();

        /// <summary>
        /// As of now, subscribes from event for when a layout updates and notifies the address in the browser.
        /// </summary>
        void Subscribe();

        /// <summary>
        /// Change current view to navigate to another view (internal usage only)
        /// </summary>
        /// <param name="viewBase">View to navigate to</param>
        void ChangeCurrentView( ViewBase viewBase );

        /// <summary>
        /// Replaces one layout item in another with data provided
        /// </summary>
        /// <param name="data">Data about the item to be replaced</param>
        Task ReplaceAsync( ReplaceData data );
    }
}
