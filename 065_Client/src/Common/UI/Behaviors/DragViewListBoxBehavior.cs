namespace Client.Common.UI.Behaviors
{
    using System.Windows;
    using System.Windows.Controls;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.UI.Mvvm;
    using Client.Application.ViewNavigation;
    using Client.Common.DragAndDrop;
    using Client.LiveView.WorkspaceLiveView.Monitor;
    using Client.LiveView.Views.UI;

    /// <summary>
    /// Drag View List Box Behavior class
    /// </summary>
    public class DragViewListBoxBehavior : DragListBoxItemBehavior
    {
        protected override void Initialize()
        {
            // Both commands are set before base initialization so they exist when the base
            // behavior attaches.
            var dropViewOnScreenService = ServiceLocator.Get<IDropViewOnScreenService>();
            // The drop areas are shown at drag start and hidden again when the drop completes.
            this.BeginDragCommand = new RelayCommand(dropViewOnScreenService.ShowDropAreas, null);
            this.DropCompletedCommand = new RelayCommand(dropViewOnScreenService.HideDropAreas);
            base.Initialize();
        }

        /// <summary>
        /// Retrieves the DragList Box Item with the Context Data and returns a data object for it
        /// </summary>
        /// <param name="draggedListBoxItem"> The current DragList Box Item as a List Box Item</param>
        /// <returns>The data object for the dragged item, or null if it holds no view.</returns>
        protected override object GetDataObject(ListBoxItem draggedListBoxItem)
        {
            // Items whose data context is not a view icon model yield null, and no drag data is
            // produced.
            var viewModel = draggedListBoxItem.DataContext as IViewFrameIconViewModel;

            if (viewModel == null)
            {
                return null;
            }

            var dropData = new ViewDropData(viewModel.LayoutItem);
            return new DataObject(dropData);
        }
    }
}
