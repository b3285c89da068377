/*
 * Abstract base of the view-model tree for items shown in a tab. Each node holds its LayoutItem, a
 * Parent link and a tab id, and exposes change-notifying state through the ViewModelBase Get/Set
 * property store. Several members walk up the Parent chain: IsExpanded sets every ancestor,
 * RefreshProperty notifies every ancestor, and the IsIn properties ask ancestors. Others walk down
 * through ContainerViewBase children to count cameras. The close and pause/resume commands only
 * raise events for an owner to handle.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.UI;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Views
{
    public abstract class ViewBase : ViewModelBase
    {
        #region Init

        /// <summary>
        /// Parent is null for a top-level view. LayoutItem may be null, and ViewFrame then returns
        /// null.
        /// </summary>
        protected ViewBase(Data.LayoutItem layoutItem, ViewBase parent, Guid tabId)
        {
            LayoutItem = layoutItem;

            Parent = parent;
            TabId = tabId;

            MenuItems = new ConcurrentObservableCollection<MenuItemViewModel>();

            // Both commands pass null as the can-execute argument and raise their event with null
            // event args, so nothing happens unless someone subscribes.
            CloseCommand = new RelayCommand(_ => CloseViewRequested?.Invoke(this, null), null);
            PauseResumeCommand = new RelayCommand(_ => PauseResumeRequested?.Invoke(this, null), null);
        }

        #endregion

        #region Actions

        /// <summary>
        /// Raised through OnViewNavigatedChanged each time IsExpanded is assigned, carrying the new
        /// value.
        /// </summary>
        public event EventHandler<EventArgs<bool>> ViewExpandedChanged;
        public event EventHandler CloseViewRequested;
        public event EventHandler PauseResumeRequested;

        #endregion

        #region Properties

        public Data.ViewFrame ViewFrame => LayoutItem?.ViewFrame;
        public Guid TabId { get; }
        public ICommand CloseCommand { get; }
        public ICommand PauseResumeCommand { get; }

        public Data.LayoutItem LayoutItem
        {
            get => Get<Data.LayoutItem>();
            set
            {
                // ViewFrame has no storage of its own and is read through LayoutItem, so its
                // change must be announced here for bindings on ViewFrame to refresh.
                Set(value);
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ViewFrame)));
            }
        }

        public IConcurrentObservableCollection<MenuItemViewModel> MenuItems
        {
            get => Get<IConcurrentObservableCollection<MenuItemViewModel>>();
            set => Set(value);
        }

        public ViewBase Parent
        {
            get => Get<ViewBase>();
            set => Set(value);
        }

        public virtual bool ShowOverlays
        {
            get => Get<bool>();
            set => Set(value);
        }

        public virtual bool IsPlaybackMode
        {
            get => Get<bool>();
            set => Set(value);
        }

        public virtual bool IsInteractionDisabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        public virtual Configuration.Cameras.ViewSettings.DigitalPreset InitialDigitalPtzPreset
        {
            get => Get<Configuration.Cameras.ViewSettings.DigitalPreset>();
            set => Set(value);
        }

        public virtual QualityLevel ForcedQualityLevel
        {
            get => Get<QualityLevel>();
            set => Set(value);
        }

        public virtual bool IsSelected
        {
            get => Get<bool>();
            set => Set(value);
        }

        public virtual bool IsExpanded
        {
            get => Get<bool>();
            set
            {
                // The event fires before Set, so a handler that reads IsExpanded still sees the
                // old value.
                OnViewNavigatedChanged(new EventArgs<bool>(value));
                Set(value);

                // Recurses up the chain: expanding a nested camera expands every ancestor, and
                // collapsing it collapses them all. Each ancestor also raises ViewExpandedChanged.
                if (Parent is not null)
                    Parent.IsExpanded = value;
            }
        }

        public bool IsNavigationStop
        {
            get => Get<bool>();
            set => Set(value);
        }

        public virtual Visibility Visibility
        {
            get => Get<Visibility>();
            set => Set(value);
        }

        public bool IsLoaded
        {
            get => Get<bool>();
            set => Set(value);
        }

        public virtual bool IsContextMenuOpen
        {
            get => Get<bool>();
            set => Set(value);
        }

        public virtual bool IsNavigatedTo
        {
            get => Get<bool>();
            set => Set(value);
        }

        public virtual bool IsActive
        {
            get => Get<bool>();
            set => Set(value);
        }

        public virtual bool IsEditMode
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IgnoreForEdit
        {
            get => Get<bool>();
            set => Set(value);
        }

        public virtual bool HideCameraNames
        {
            get => Get<bool>();
            set => Set(value);
        }

        public virtual Client.Common.UI.Controls.Streaming.CameraStream.ViewFramePlayState PlayState
        {
            get => Get<Client.Common.UI.Controls.Streaming.CameraStream.ViewFramePlayState>();
            set => Set(value);
        }

        public int CountdownTime
        {
            get => Get<int>();
            set => Set(value);
        }

        public bool ShowCountdownTime
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool ShowFlashBorder
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool ShowCloseButton
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsCountdownTimerPaused
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// True if this node, or any ancestor, is a grid with more than one child. A one-cell grid
        /// does not count. A camera in a grid of four children is true through its parent.
        /// </summary>
        public bool IsInGrid => ((this is Grid.GridViewModel grid && grid.Children.Count() > 1) || Parent?.IsInGrid == true);

        /// <summary>
        /// Same rule as IsInGrid, but for any container type.
        /// </summary>
        public bool IsInContainer => ((this is ContainerViewBase container && container.Children.Count() > 1) || Parent?.IsInContainer == true);

        public bool IsInHotSpot => (this is Client.Views.HotSpot.HotSpotViewModel || Parent?.IsInHotSpot == true);

        /// <summary>
        /// Recurses through children, and a null Children collection counts as no cameras.
        /// </summary>
        public virtual bool IsContainingCameras => (this is Cameras.CameraViewModel || (this as ContainerViewBase)?.Children?.Any(c => c.IsContainingCameras) == true);

        /// <summary>
        /// Counts camera leaves recursively. A grid holding two cameras and a nested grid of three
        /// gives 5. Leaves that are not cameras count 0.
        /// </summary>
        public virtual int NumberOfCameras
        {
            get
            {
                return this switch
                {
                    Cameras.CameraViewModel _ => 1,
                    ContainerViewBase c => c.Children.Sum(c => c.NumberOfCameras),
                    _ => 0,
                };
            }
        }

        #endregion

        #region IViewModelBase

        public override void OnLoaded()
        {
            base.OnLoaded();
            // IsLoaded follows the load state after the base handling has run.
            IsLoaded = true;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            IsLoaded = false;
        }

        #endregion

        #region Methods

        public virtual void OnNavigatedTo(bool initial = false)
        {
            IsNavigatedTo = true;
        }

        public virtual void OnNavigatedFrom(bool initial = false)
        {
            IsNavigatedTo = false;
        }

        public virtual void EnsureSnapshot()
        {
            // base implementation does nothing
        }

        /// <summary>
        /// Checks in order. Two views both lacking a layout item, or both lacking a frame, are the
        /// same, and exactly one missing makes them different. Next IsSameViewFrame decides a
        /// match. Otherwise frames match only on the same server and equal non-null Id, so two
        /// frames on one server with Id 7 match, and a null Id never does.
        /// </summary>
        public bool IsSameAs(ViewBase other)
        {
            if (other is null)
                return false;

            if (LayoutItem is null && other.LayoutItem is null)
                return true;

            // The exclusive or is true when exactly one of the two is null.
            if ((LayoutItem is null) ^ (other.LayoutItem is null))
                return false;

            var frame1 = LayoutItem?.ViewFrame;
            var frame2 = other.LayoutItem?.ViewFrame;

            if (frame1 is null && frame2 is null)
                return true;

            if ((frame1 is null) ^ (frame2 is null))
                return false;

            if (frame1.IsSameViewFrame(frame2))
                return true;


            if (frame1.ServerId != frame2.ServerId)
                return false;

            if (frame1.Id is null || frame2.Id is null)
                return false;

            return frame1.Id == frame2.Id;
        }

        /// <summary>
        /// Raises the named change on this view and then on each ancestor in turn, up to the
        /// top-level view.
        /// </summary>
        public void RefreshProperty(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
            Parent?.RefreshProperty(propertyName);
        }

        public virtual void RefreshPositionAndSize(DispatcherPriority? dispatcherPriority = null)
        {
            // base implementation
        }

        /// <summary>
        /// Copies UI state from another view and returns without changes for null. IsExpanded goes
        /// through its setter, so copying it also raises ViewExpandedChanged and sets ancestors.
        /// LayoutIndex is copied only when both views have layout items.
        /// </summary>
        public void CopySettings(ViewBase view)
        {
            if (view is null)
                return; 

            IsExpanded = view.IsExpanded;
            Visibility = view.Visibility;
            IsSelected = view.IsSelected;
            IsEditMode = view.IsEditMode;
            IgnoreForEdit = view.IgnoreForEdit;
            if (LayoutItem is not null && view.LayoutItem is not null)
                LayoutItem.LayoutIndex = view.LayoutItem.LayoutIndex;
        }

        /// <summary>
        /// Protected virtual so subclasses can add handling or replace how the expansion event is
        /// raised.
        /// </summary>
        protected virtual void OnViewNavigatedChanged(EventArgs<bool> e)
        {
            ViewExpandedChanged?.Invoke(this, e);
        }

        #endregion
    }
}
