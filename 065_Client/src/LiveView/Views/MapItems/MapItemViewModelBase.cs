/*
 * Gives an item on a map view its canvas position, display name, click handling and context menu.
 * The menu is rebuilt from two sources, the map item context menu service and the on-screen
 * control service, once on load and again each time the latter reports a menu update. OnLoaded
 * hooks that service's events and registers the item with its parent map view, and OnUnloaded must
 * undo both; the service's responses go to the parent's overlay.
 */
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.LiveView.Settings;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Private.UI;
using Client.LiveView.Views.UI;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Client.LiveView.OnScreenControl;
using System.Collections.Generic;
using Client.Views.Settings;

namespace Client.LiveView.Views.MapItems
{
    public class MapItemViewModelBase : ViewFrameViewModel
    {
        private readonly IMapItemContextMenuService mapItemContextMenuService;
        private readonly IOldOnScreenControlService oldOnScreenControlService;

        public MapItemViewModelBase(LayoutItem layoutItem,
                                    IViewFrameViewModel parentViewModel,
                                    IViewPageViewModel viewPageViewModel,
                                    IViewFrameViewModelProvider viewFrameViewModelProvider,
                                    IMapItemContextMenuService mapItemContextMenuService,
                                    ILiveViewUserSettings liveViewUserSettings, 
                                    Func<IOldOnScreenControlService> onScreenControlServiceProvider)
            : base(layoutItem, parentViewModel, viewPageViewModel, viewFrameViewModelProvider, liveViewUserSettings)
        {
            this.mapItemContextMenuService = mapItemContextMenuService;
            this.oldOnScreenControlService = onScreenControlServiceProvider();
            // A subclass may override NavigateCommand with its own command, in which case this one
            // is still created but never exposed.
            NavigateCommand = new RelayCommand(NavigateToView);
            ContextMenuItems = new ConcurrentObservableCollection<MenuItemViewModelBase>();
        }

        public new MapLayoutItem LayoutItem
        {
            // Throws InvalidCastException when the item was built from a layout item that is not a
            // MapLayoutItem; CanvasPosition and Name both read through this cast.
            get { return (MapLayoutItem)base.LayoutItem; }
        }

        public IConcurrentObservableCollection<MenuItemViewModelBase> ContextMenuItems
        {
            get { return Get<IConcurrentObservableCollection<MenuItemViewModelBase>>(); }
            set { Set(value); }
        }

        public bool HasContextMenuItems
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public Point CanvasPosition
        {
            get { return new Point(LayoutItem.PosX, LayoutItem.PosY); }
        }

        public virtual string Name
        {
            get
            {
                // Each underscore is doubled, so a frame named "Door_2" yields "Door__2"; with no
                // view frame the name is empty.
                return LayoutItem.ViewFrame == null ? string.Empty 
                                                    : LayoutItem.ViewFrame.Name.Replace("_", "__");
            }
        }

        public override bool ShouldPopulateChildrenCollection
        {
            get { return false; }
        }

        public virtual ICommand NavigateCommand { get; }

        public override void OnLoaded()
        {
            oldOnScreenControlService.MenuItemsUpdated += OnMenuItemsUpdated;
            oldOnScreenControlService.ResponseRetrieved += OnResponseRetrieved;
            // Handlers are attached first so a menu update raised while registering still reaches
            // them; the parent arrives as null if it is not a MapViewFrameViewModel.
            oldOnScreenControlService.SetMapItemViewModel(ParentViewModel as MapViewFrameViewModel, this);
            // Fills the menu at once instead of waiting for the first MenuItemsUpdated event.
            OnMenuItemsUpdated(this, EventArgs.Empty);
        }

        public override void OnUnloaded()
        {
            oldOnScreenControlService.MenuItemsUpdated -= OnMenuItemsUpdated;
            oldOnScreenControlService.ResponseRetrieved -= OnResponseRetrieved;
            oldOnScreenControlService.UnsetDevice();
        }

        private void OnResponseRetrieved(object sender, OnScreenControlResponseEventArgs e)
        {
            (ParentViewModel as MapViewFrameViewModel)?.OnScreenControlOverlayViewModel?.AddResponse(e.Response);
        }

        private void OnMenuItemsUpdated(object sender, EventArgs e)
        {
            // Items are gathered before the collection is cleared, so if either service throws,
            // the menu keeps its previous items; context menu service items come first.
            var menuItemViewModels = new List<MenuItemViewModelBase>();
            menuItemViewModels.AddRange(mapItemContextMenuService.CreateMenuItems(this));
            menuItemViewModels.AddRange(oldOnScreenControlService.GetMenuItems());

            ContextMenuItems.Clear();
            ContextMenuItems.AddRange(menuItemViewModels);
            HasContextMenuItems = menuItemViewModels.Any();
        }

        private void NavigateToView(object obj)
        {
            // The parameter must be a MouseButtonEventArgs, anything else throws here; marking it
            // handled stops the click from routing further.
            var mouseEventArgs = (MouseButtonEventArgs)obj; 
            mouseEventArgs.Handled = true;

            // A double click arrives as two events, ClickCount 1 then 2, so this first sets the
            // hotspot and then navigates; higher counts do nothing.
            switch (mouseEventArgs.ClickCount)
            {
                case 1:
                    SetToHotspot();
                    break;

                case 2:
                    Navigate();
                    break;
            }
        }
    }
}
