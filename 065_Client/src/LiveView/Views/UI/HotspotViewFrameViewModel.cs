/*
 * View frame view model that holds one current child view frame, wrapped in a
 * HotspotViewPageViewModel, and swaps that wrapper whenever a hotspot is set, a view is dropped on
 * it or a child is replaced. The first child is built from the HotspotViewFrame's
 * InitialLayoutItem. Between OnLoaded and OnUnloaded it listens to the hotspot service, so
 * SetHotspotRequested from elsewhere changes the child. Zoom, pan, tilt, snapshot and navigate
 * calls go to the current child, and the zoom, pan, tilt and snapshot calls return false when
 * there is none.
 */
namespace Client.LiveView.Views.UI
{
    using System.Linq;
    using Telvonex.Core.Contracts;
    using Telvonex.UI.Mvvm;
    using Client.LiveView.Settings;
    using Client.LiveView.Views.Data;
    using Client.LiveView.Views.Private.UI;
    using Client.Views.Settings;

    /// <summary>
    /// Used to track sub hotspot changes.
    /// </summary>
    public class HotspotViewFrameViewModel : ViewFrameViewModel
    {
        /// <summary>
        /// Its SetHotspotRequested event is subscribed only while this view model is loaded.
        /// </summary>
        private readonly IHotspotService hotspotService;

        public HotspotViewFrameViewModel(
            LayoutItem layoutItem, 
            IViewFrameViewModel parentViewModel, 
            IViewPageViewModel viewPageViewModel,
            IViewFrameViewModelProvider viewFrameViewModelProvider,
            ILiveViewUserSettings liveViewUserSettings,
            IHotspotService hotspotService)
            : base(layoutItem, parentViewModel, viewPageViewModel, viewFrameViewModelProvider, liveViewUserSettings)
        {
            this.hotspotService = hotspotService;
            Parameter.RequiresNotNull(layoutItem);

            // The layout item's ViewFrame must be a HotspotViewFrame; any other type throws
            // InvalidCastException.
            var hotspotViewFrame = (HotspotViewFrame)layoutItem.ViewFrame;
            // The first child is created with this view model as its parent.
            var hotspotViewFrameViewModel = viewFrameViewModelProvider.Create(hotspotViewFrame.InitialLayoutItem, this, viewPageViewModel);
            this.CurrentHotspotViewPageViewModel = new HotspotViewPageViewModel
            {
                ChildViewFrameViewModel = hotspotViewFrameViewModel
            };
        }

        public IViewFrameViewModel CurrentViewFrameViewModel
        {
            get
            {
                return this.CurrentHotspotViewPageViewModel.ChildViewFrameViewModel;
            }

            // The setter stores nothing itself: SetHotspot rebuilds a child from the value's
            // LayoutItem, or ignores it when it cannot be set to hotspot.
            set
            {
                this.SetHotspot(value);
            }
        }

        public IHotspotViewPageViewModel CurrentHotspotViewPageViewModel
        {
            get
            {
                // Replacing this wrapper is how the current child changes; the getter of
                // CurrentViewFrameViewModel reads through it.
                return this.Get<IHotspotViewPageViewModel>();
            }

            set
            {
                this.Set(value);
            }
        }
        
        public override ViewFramePlayState PlayState
        {
            get
            {
                return this.Property(() => this.PlayState);
            }

            set
            {
                this.Property(() => this.PlayState, value);
                // Select is lazy, so ToList is what forces each child's PlayState to be assigned;
                // without it no child would be updated.
                this.Children.Select(child => child.PlayState = value).ToList();
                // The current child gets the same play state after the children have been set.
                if (this.CurrentViewFrameViewModel != null)
                {
                    this.CurrentViewFrameViewModel.PlayState = value;
                }
            }
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            // Removed again in OnUnloaded, so an unloaded frame stops reacting and the service's
            // event no longer references it.
            this.hotspotService.SetHotspotRequested += this.OnSetHotspotRequested;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            this.hotspotService.SetHotspotRequested -= this.OnSetHotspotRequested;
        }

        public override void Navigate()
        {
            this.ViewPageViewModel.Navigate(this.CurrentViewFrameViewModel);
        }

        /// <summary>
        /// Returns false when the candidate refuses to be a hotspot, and true when it is already
        /// current or has been swapped in.
        /// </summary>
        public override bool SetHotspot(IViewFrameViewModel viewFrameViewModel)
        {
            if (!viewFrameViewModel.CanBeSetToHotspot)
            {
                return false;
            }

            // Don't set if already set
            var currentViewFrameViewModel = this.CurrentHotspotViewPageViewModel.ChildViewFrameViewModel;
            // When the candidate matches the current child, no new view model or page is created.
            if (viewFrameViewModel.IsSameAs(currentViewFrameViewModel))
            {
                return true;
            }

            // Replace LayoutItem to avoid strong references and it also makes dynamic updates easier
            var newViewFrameViewModel = this.ViewFrameViewModelProvider.Create(viewFrameViewModel.LayoutItem, this, this.ViewPageViewModel);

            // Each change builds a new page view model, so the CurrentHotspotViewPageViewModel
            // property itself is replaced.
            var HotspotViewPageViewModel = new HotspotViewPageViewModel
            {
                ChildViewFrameViewModel = newViewFrameViewModel
            };

            this.CurrentHotspotViewPageViewModel = HotspotViewPageViewModel;
            return true;
        }

        public override void ViewDropped(LayoutItem dragSource, IViewFrameViewModel dropTarget, bool isCopyAction)
        {
            if (dragSource.ViewFrame is GridViewFrame)
            {
                // If we drag something into a hotspot, we want to put it as a new hotspot, not a new hotspot inside a grid
                base.ViewDropped(dragSource, this, isCopyAction);
            }
            else
            {
                // Any non-grid drop replaces the hotspot's content; the dropTarget argument is not
                // used on this path.
                var newViewFrameViewModel = this.ViewFrameViewModelProvider.Create(dragSource, this, this.ViewPageViewModel);
                this.SetHotspot(newViewFrameViewModel);
            }
        }

        public override void ReplaceChildWith(IViewFrameViewModel child, LayoutItem newLayoutItem)
        {
            // The child argument is not used: whatever child is current gets replaced by the new
            // layout item.
            var newViewFrameViewModel = this.ViewFrameViewModelProvider.Create(newLayoutItem, this, this.ViewPageViewModel);
            this.SetHotspot(newViewFrameViewModel);
        }

        public override bool ZoomIn()
        {
            // Like the methods after it, returns false when there is no current child and
            // otherwise the child's result.
            return this.CurrentViewFrameViewModel == null ? false : this.CurrentViewFrameViewModel.ZoomIn();
        }

        public override bool ZoomOut()
        {
            return this.CurrentViewFrameViewModel == null ? false : this.CurrentViewFrameViewModel.ZoomOut();
        }

        public override bool RestoreZoom()
        {
            return this.CurrentViewFrameViewModel == null ? false : this.CurrentViewFrameViewModel.RestoreZoom();
        }

        public override bool PanLeft()
        {
            return this.CurrentViewFrameViewModel == null ? false : this.CurrentViewFrameViewModel.PanLeft();
        }

        public override bool PanRight()
        {
            return this.CurrentViewFrameViewModel == null ? false : this.CurrentViewFrameViewModel.PanRight();
        }

        public override bool TiltUp()
        {
            return this.CurrentViewFrameViewModel == null ? false : this.CurrentViewFrameViewModel.TiltUp();
        }

        public override bool TiltDown()
        {
            return this.CurrentViewFrameViewModel == null ? false : this.CurrentViewFrameViewModel.TiltDown();
        }

        public override bool TakeSnapshot(bool openFolder)
        {
            return this.CurrentViewFrameViewModel == null ? false : this.CurrentViewFrameViewModel.TakeSnapshot(openFolder);
        }

        protected override void OnIsSelectedChanged(bool value)
        {
            base.OnIsSelectedChanged(value);

            // Only a camera child gets NotifyAllProperties when selection changes; other child
            // types are left alone.
            var childCameraViewFrame = this.CurrentViewFrameViewModel as CameraViewFrameViewModel;
            childCameraViewFrame?.NotifyAllProperties();
        }

        private void OnSetHotspotRequested(object sender, SetHotspotEventArgs e)
        {
            // Requests from the hotspot service follow the same rules as a direct SetHotspot call.
            this.SetHotspot(e.ViewFrameViewModel);
        }
    }
}
