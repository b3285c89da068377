/*
 * Describes the timeline date row: whether it is the zooming area, plus its selection markers view
 * model.
 */
using Telvonex.UI.Mvvm;

namespace Client.Recording.WorkspaceRecordings.Timeline.Private
{
    public interface IDateTimeRowControlViewModel : IViewModelBase
    {
        bool IsZoomingArea { get; set; }

        ISelectionMarkersControlViewModel SelectionMarkersControlViewModel { get; }
    }
}
