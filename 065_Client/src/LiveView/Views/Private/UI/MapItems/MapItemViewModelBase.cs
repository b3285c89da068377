/*
 * Base view model for items placed on a map canvas. It exposes the item's canvas position from its
 * layout item, a display name, context menu entries supplied by the injected service, and a
 * navigate command driven by mouse clicks. Map items never populate a children collection.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;

namespace Client.LiveView.Views.Private.UI.MapItems
{
    public class MapItemViewModelBase : ViewFrameViewModel
    {
        private readonly ICommand navigateCommand;
        private readonly IMapItemContextMenuService mapItemContextMenuService;

        public MapItemViewModelBase(LayoutItemDO layoutItem, IViewFrameViewModel parentViewModel, IViewPageViewModel viewPageViewModel, IViewFrameViewModelProvider viewFrameViewModelProvider,
            IMapItemContextMenuService mapItemContextMenuService) : base(layoutItem, parentViewModel, viewPageViewModel, viewFrameViewModelProvider)
        {
            this.mapItemContextMenuService = mapItemContextMenuService;
            navigateCommand = new RelayCommand(NavigateToView);
        }

        /// <summary>
        /// Hides the base LayoutItem with a direct cast, so a layout item of any other type throws
        /// InvalidCastException when this is first read.
        /// </summary>
        public MapLayoutItemDO LayoutItem
        {
            get { return (MapLayoutItemDO)base.LayoutItem; }
        }

        /// <summary>
        /// A new set of menu items is requested from the service on every read.
        /// </summary>
        public IEnumerable<MenuItemViewModel> ContextMenuItems
        {
            get { return mapItemContextMenuService.CreateMenuItems(this); }
        }

        public bool HasContextMenuItems
        {
            get { return mapItemContextMenuService.HasItems(this); }
        }

        public Point CanvasPosition
        {
            // Built on each read from the layout item; for example PosX 120 and PosY 40 give
            // Point(120, 40).
            get { return new Point(LayoutItem.PosX, LayoutItem.PosY); }
        }

        public virtual string Name
        {
            get
            {
                if (LayoutItem.ViewFrameDO == null)
                {
                    return string.Empty;
                }
                return LayoutItem.ViewFrameDO.Name.Replace("_", "__");
            }
        }

        public virtual ICommand NavigateCommand
        {
            get { return navigateCommand; }
        }

        public override bool ShouldPopulateChildrenCollection
        {
            get { return false; }
        }

        /// <summary>
        /// The parameter is cast directly to MouseButtonEventArgs, so the command must be bound
        /// with the mouse event arguments as its parameter. The event is marked handled for any
        /// click count; one click calls SetToHotspot, two call Navigate, and three or more do
        /// nothing.
        /// </summary>
        private void NavigateToView(object obj)
        {
            var mouseEventArgs = (MouseButtonEventArgs) obj;
            mouseEventArgs.Handled = true;
            switch (mouseEventArgs.ClickCount)
            {
                case 1:
                    SetToHotspot();
                    break;
                case 2:
                    Navigate();
                    break;
                default:
                    return;
            }
        }
    }
}
