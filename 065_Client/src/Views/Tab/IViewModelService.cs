using System;
using System.Threading.Tasks;
using CA.Core.Threading;
using Client.Views.Data;

namespace Client.Views.Tab
{
    /// <summary>
    /// Provides views for layout items and tracks the current one.
    /// </summary>
    public interface IViewModelService
    {
        event EventHandler<EventArgs> ViewUpdated;

        ViewBase CurrentView { get; }
        /// <summary>
        /// Responsible for Throttling Requests which are sent directly by the Client.
        /// Since it is also used in the Providers of the <see cref="LayoutItem"/>-s it should
        /// not be used in any ResponseHandling methods.
        /// </summary>
        ISequenceTaskThrottler Throttler { get; }

        /// <summary>
        /// tabId scopes the view to its tab; isEditMode builds it for editing.
        /// </summary>
        Task<ViewBase> ProvideAsync(LayoutItem item, ViewBase parent, Guid tabId, bool isEditMode = false);

        /// <summary>
        /// Unsubscribe pauses updates, for example while the tab is inactive; Subscribe resumes
        /// them.
        /// </summary>
        void Unsubscribe();

        void Subscribe();

        void ChangeCurrentView(ViewBase viewBase);

        Task ReplaceAsync(ReplaceData data);
    }
}
