/*
 * Backs the date/time row of the timeline: it hands out the selection-markers view model it
 * receives at construction and keeps an IsZoomingArea flag.
 */
namespace Client.Recording.WorkspaceRecordings.Timeline.Private
{
    using Telvonex.UI.Mvvm;

    public class DateTimeRowControlViewModel : ViewModelBase, IDateTimeRowControlViewModel
    {
        private readonly ISelectionMarkersControlViewModel selectionMarkersControlViewModel;

        public DateTimeRowControlViewModel(ISelectionMarkersControlViewModel selectionMarkersControlViewModel)
        {
            this.selectionMarkersControlViewModel = selectionMarkersControlViewModel;
        }

        /// <summary>
        /// Stored through the base class Get/Set helpers rather than a field of this class.
        /// </summary>
        public bool IsZoomingArea
        {
            get { return this.Get<bool>(); }
            set { this.Set(value); }
        }

        public ISelectionMarkersControlViewModel SelectionMarkersControlViewModel
        {
            get { return this.selectionMarkersControlViewModel; }
        }
    }
}
