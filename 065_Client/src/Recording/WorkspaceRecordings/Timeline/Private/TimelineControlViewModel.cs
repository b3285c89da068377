/*
 * View model behind the timeline control. It exposes the date and time row's view model, a
 * SelectedIndex that raises SelectedIndexChanged whenever it is set, and a DropCommand for views
 * dropped onto the timeline. A dropped camera view adds its camera to the recording search, while
 * any other layout item is navigated to instead. CanDropView rejects cameras that the last search
 * criteria already contain.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using Client.Application.ViewNavigation;
using Client.Common;
using Client.Common.DragAndDrop;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;
using Client.Recording.WorkspaceRecordings.Searcher;

using Telvonex.UI.Mvvm;

namespace Client.Recording.WorkspaceRecordings.Timeline.Private
{
    public class TimelineControlViewModel : ViewModelBase, ITimelineControlViewModel, INotifyPropertyChanged
    {
        private readonly IDateTimeRowControlViewModel dateTimeRowControlViewModel;
        private readonly IRecordingSearchService recordingSearchService;
        private readonly IViewNavigationService viewNavigationService;

        public TimelineControlViewModel(IDateTimeRowControlViewModel dateTimeRowControlViewModel, IRecordingSearchService recordingSearchService, 
                                        IViewNavigationService viewNavigationService)
        {
            this.dateTimeRowControlViewModel = dateTimeRowControlViewModel;
            this.recordingSearchService = recordingSearchService;
            this.viewNavigationService = viewNavigationService;

	        // CanDropView is the command's can-execute check and DropViewAsync is its action.
	        DropCommand = new RelayCommandAsync(DropViewAsync, CanDropView);
        }

        public event EventHandler<EventArgs> SelectedIndexChanged;

        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            RaiseEvent(SelectedIndexChanged, e);
        }

        /// <summary>
        /// Invokes the handler with this as sender and does nothing when no handler is attached.
        /// </summary>
        private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public IDateTimeRowControlViewModel DateTimeRowControlViewModel
        {
            get { return dateTimeRowControlViewModel; }
        }

        public int SelectedIndex
        {
            get { return Property(() => SelectedIndex); }
            set
            {
                Property(() => SelectedIndex, value);
                // Raised on every set, even when the value is the same as before.
                OnSelectedIndexChanged(EventArgs.Empty);
            }
        }

	    public ICommand DropCommand { get; private set; }

		private async Task DropViewAsync(object parameter)
		{
            // These casts need a DropCommandParameters whose DropSource is an IViewDropData; any
            // other type throws InvalidCastException. A null parameter fails on DropSource,
            // because this method does not repeat CanDropView's null check.
            var dropCommandParameters = (DropCommandParameters)parameter;
            var viewDropData = (IViewDropData)dropCommandParameters.DropSource;
            var layoutItem = viewDropData.LayoutItem;

            if (layoutItem.ViewFrame is CameraViewFrame)
            {
                var cameraViewFrame = (CameraViewFrame) layoutItem.ViewFrame; 
                var cameraId =  new CameraId(cameraViewFrame.Camera);
                await recordingSearchService.AddCameraAsync(cameraId);
            }
            else
            {
                // Any non-camera layout item is opened through navigation, with null as the second
                // argument.
                viewNavigationService.Navigate(layoutItem, null);
            }
        }

        private bool CanDropView(object parameter)
        {
            if (parameter == null)
            {
                return false;
            }

            var dropCommandParameters = (DropCommandParameters)parameter;
            var viewDropData = (IViewDropData)dropCommandParameters.DropSource;
            var layoutItem = viewDropData.LayoutItem;

            if (layoutItem.ViewFrame is CameraViewFrame)
            {
                var cameraViewFrame = (CameraViewFrame)layoutItem.ViewFrame;
                var cameraId = new CameraId(cameraViewFrame.Camera);
                
                // A camera already among the last search's camera ids makes the command
                // unavailable, so the same camera is not offered for adding again.
                return !recordingSearchService.LastRecordingSearchCriteria.CameraIds.Contains(cameraId);
            }

            // Non-camera views can always be dropped.
            return true;
        }
    }
}
