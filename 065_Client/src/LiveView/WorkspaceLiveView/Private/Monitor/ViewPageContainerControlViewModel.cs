/*
 * Holds the view page currently shown in a monitor container and exposes navigation over it.
 * Navigate replaces the current page with a new ViewPageViewModel built from a layout item. The
 * CurrentViewPageViewModel setter moves the SelectedViewFrameChanged subscription from the old
 * page to the new one and re-raises it as this object's own event. The setter then raises
 * ViewPageNavigated for the new page's layout item. Back and forward navigation, and whether they
 * are possible, come from the FrameController.
 */
namespace Client.LiveView.WorkspaceLiveView.Private.Monitor
{
    using System;

    using global::Client.Application.Workspace;
    using global::Client.LiveView.Views.Data;
    using global::Client.LiveView.Views.UI;

    using Telvonex.UI.Mvvm;

    public class ViewPageContainerControlViewModel : ViewModelBase, IViewPageContainerControlViewModel, IViewPageContainer
    {
        public ViewPageContainerControlViewModel(IFrameController frameController)
        {
            this.FrameController = frameController;
        }

        public event EventHandler<ViewNavigatedEventArgs> ViewPageNavigated;

        public event EventHandler<SelectedViewFrameChangedEventArgs> SelectedViewFrameChanged;

        public IFrameController FrameController { get; private set; }

        public IViewPageViewModel CurrentViewPageViewModel
        {
            get { return this.Property(() => this.CurrentViewPageViewModel); }
            set
            {
                // The old page is read before the new value is stored, so its handler can be
                // detached.
                IViewPageViewModel oldValue = this.CurrentViewPageViewModel;
                IViewPageViewModel newValue = value;
                if (oldValue != null)
                {
                    // Detaching stops a replaced page from forwarding frame-selection changes
                    // through this container.
                    oldValue.SelectedViewFrameChanged -= this.OnSelectedViewFrameChanged;
                }

                if (newValue != null)
                {
                    newValue.SelectedViewFrameChanged += this.OnSelectedViewFrameChanged;
                }

                this.Property(() => this.CurrentViewPageViewModel, value);

                // ViewPageNavigated fires only when the new page has a view frame. Setting null or
                // a page without a frame changes the page silently.
                if (value != null
                    && value.ViewFrameViewModel != null)
                {   
                    this.OnViewPageNavigated(value.ViewFrameViewModel.LayoutItem);
                }
            }
        }

        public bool CanGoForward
        {
            // Reflects the command's CanExecute with a null parameter.
            get { return this.FrameController.GoForwardCommand.CanExecute(null); }
        }

        public bool CanGoBack
        {
            get { return this.FrameController.GoBackCommand.CanExecute(null); }
        }

        public bool CanShowPlayback
        {
            // This container never offers playback.
            get { return false; }
        }

        public void Navigate(LayoutItem layoutItem)
        {
            this.CurrentViewPageViewModel = new ViewPageViewModel(layoutItem, this);
        }

        public void Navigate(IViewFrameViewModel viewFrame)
        {
            // Only the frame's layout item is used, and a new page model is created from it.
            this.CurrentViewPageViewModel = new ViewPageViewModel(viewFrame.LayoutItem, this);
        }

        public virtual bool SetToHotspot(LayoutItem layoutItem)
        {
            // Needs a current page, since the call goes straight to CurrentViewPageViewModel.
            return this.CurrentViewPageViewModel.SetToHotspot(layoutItem);
        }

        public bool HasSameViewFrame(ViewFrame viewFrame)
        {
            return this.CurrentViewPageViewModel.HasSameViewFrame(viewFrame);
        }

        public void GoForward()
        {
            this.FrameController.GoForward();
        }

        public void GoBack()
        {
            this.FrameController.GoBack();
        }

        protected virtual void OnViewPageNavigated(LayoutItem layoutItem)
        {
            if (this.ViewPageNavigated != null)
            {
                // The event carries only the layout item. Its other two arguments are null.
                this.ViewPageNavigated(this, new ViewNavigatedEventArgs(layoutItem, null, null));
            }
        }

        private void OnSelectedViewFrameChanged(object sender, SelectedViewFrameChangedEventArgs e)
        {
            if (this.SelectedViewFrameChanged != null)
            {
                // Re-raised with this container as the sender, not the page.
                this.SelectedViewFrameChanged(this, e);
            }
        }
    }
}
