/*
 * Rebuilds a timeline sub-control's context menu each time it is about to open. It takes its
 * commands from the element's DataContext, read as an ITimelineViewModel, and the event or item
 * under the mouse from the parent TimelineView. Initialize must run first so that a menu exists
 * and the opening handler is attached. Uninitialize detaches the handler.
 */
using System.Windows;
using System.Windows.Controls;
using Telvonex.UI.Mvvm;
using Client.Properties;

namespace Client.Common.UI.Controls.TimeLine.Private.Behaviors
{
    /// <summary>
    /// This class adds items to the context menus for the timelines. It gives the root timeline control access to the
    /// context menu for the sub-controls. 
    /// </summary>
    public class ContextMenuBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// Kept private and reached only through the TimelineView wrapper property. Because it is a
        /// dependency property, the parent view can be supplied by binding in XAML.
        /// </summary>
        private static readonly DependencyProperty TimelineViewProperty = DependencyProperty.Register(
            "TimelineView", typeof(TimelineView), typeof(ContextMenuBehavior));

        #region Public properties

        /// <summary>
        /// This is the parent timeline control for the sub-control that this behavior is attached to.
        /// </summary>
        public TimelineView TimelineView
        {
            get { return (TimelineView) GetValue(TimelineViewProperty); }
            set { SetValue(TimelineViewProperty, value); }
        }

        #endregion

        #region Overrides

        protected override void Initialize()
        {
            base.Initialize();
            // Any existing menu is kept and filled in. An empty one is created only when none is
            // set, so the opening handler always has a menu to fill.
            if(AssociatedObject.ContextMenu == null)
            {
                AssociatedObject.ContextMenu = new ContextMenu();
            }

            AssociatedObject.ContextMenuOpening += OnContextMenuOpening;
        }
    
        protected override void Uninitialize()
        {
            base.Uninitialize();
            // Detaching the handler stops the behavior from rebuilding a menu on an element it no
            // longer owns.
            AssociatedObject.ContextMenuOpening -= OnContextMenuOpening;
        }

        #endregion

        #region Private methods
        private void UpdateContextMenuItems(ITimelineViewModel datacontext)
        {
            // The old items are cleared before the null checks. If the DataContext is not an
            // ITimelineViewModel, the menu is left empty instead of showing stale commands.
            AssociatedObject?.ContextMenu?.Items.Clear();
            if(AssociatedObject?.ContextMenu == null || datacontext == null)
            {
                return;
            }
            // The item under the mouse is read once, when the menu opens. It becomes the parameter
            // of each item-specific command, so a click acts on what was right-clicked rather than
            // on where the mouse is later. It is null when no TimelineView is set.
            var item = TimelineView?.GetItemUnderMouse();
            AssociatedObject.ContextMenu?.Items.Add(new MenuItem { Header = Resources.Export, Command = datacontext.ExportCommand, CommandParameter = item });
            AssociatedObject.ContextMenu?.Items.Add(new Separator());
            AssociatedObject.ContextMenu?.Items.Add(new MenuItem { Header = Resources.ContextMenuBehavior_AddToExportList, Command = datacontext.AddToExportListCommand, CommandParameter = item });
            AssociatedObject.ContextMenu?.Items.Add(new MenuItem { Header = Resources.ContextMenuBehavior_RemoveFromExportList, Command = datacontext.RemoveFromExportListCommand, CommandParameter = item });
            // Clearing the export list needs no target, so this item gets no command parameter.
            AssociatedObject.ContextMenu?.Items.Add(new MenuItem { Header = Resources.ContextMenuBehavior_ClearExportList, Command = datacontext.ClearExportListCommand });
            // Bookmark commands are optional on the view model. Each item appears only when its
            // command is set, and the separator goes in only when Add is available.
            if (datacontext.AddBookmarkCommand != null)
            {
                AssociatedObject.ContextMenu?.Items.Add(new Separator());
                AssociatedObject.ContextMenu?.Items.Add(new MenuItem { Header = Resources.Bookmark_Add_Title, Command = datacontext.AddBookmarkCommand, CommandParameter = item });
            }
            if (datacontext.EditBookmarkCommand != null)
            {
                AssociatedObject.ContextMenu?.Items.Add(new MenuItem { Header = Resources.Bookmark_Edit_Title, Command = datacontext.EditBookmarkCommand, CommandParameter = item });
            }
            if (datacontext.RemoveBookmarkCommand != null)
            {
                AssociatedObject.ContextMenu?.Items.Add(new MenuItem { Header = Resources.Delete_Bookmark, Command = datacontext.RemoveBookmarkCommand, CommandParameter = item });
            }

            AddZoomCommands(datacontext);
        }

        private void AddZoomCommands(ITimelineViewModel datacontext)
        {
            AssociatedObject.ContextMenu?.Items.Add(new Separator());
            // A new RelayCommand wraps the view model's zoom methods on every opening. Their
            // can-execute checks, such as whether another zoom step is possible, decide whether
            // each item is enabled.
            AssociatedObject.ContextMenu?.Items.Add(new MenuItem { Header = Resources.Function_ZoomIn, Command = new RelayCommand(datacontext.StepZoomIn, datacontext.CanStepZoomIn)});
            AssociatedObject.ContextMenu?.Items.Add(new MenuItem { Header = Resources.Function_ZoomOut, Command = new RelayCommand(datacontext.StepZoomOut, datacontext.CanStepZoomOut) });
        }

        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // A DataContext of any other type arrives here as null and leaves an empty menu.
            UpdateContextMenuItems(AssociatedObject.DataContext as ITimelineViewModel);    
        }
        #endregion
    }
}
