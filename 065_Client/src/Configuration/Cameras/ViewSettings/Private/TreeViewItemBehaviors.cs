using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Client.Common.UI.UIHelpers;
using Microsoft.Xaml.Behaviors;

namespace Client.Configuration.Cameras.ViewSettings.Private
{
    /// <summary>
    /// Tree View Item Behaviors class that handles mouse double click, mouse down and drag events. 
    /// </summary>
    public class TreeViewItemBehaviors : Behavior<TreeView>
    {
        /// <summary>
        /// Gets or sets a value indicating whether the drag and drop for control is enabled or not.
        /// </summary>
        public bool IsDragEnabled
        {
            get { return (bool)GetValue(IsDragEnabledProperty); }
            set { SetValue(IsDragEnabledProperty, value); }
        }

        /// <summary>
        /// Gets or sets the selected item for the tree.
        /// </summary>
        public object SelectedItem
        {
            // The TreeView's SelectedItem is read-only, so this property mirrors it for binding;
            // setting it does not change the tree's selection.
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        /// <summary>
        /// Gets or sets the command when a user has double clicked an item.
        /// </summary>
        public ICommand DoubleClickCommand
        {
            get { return (ICommand)GetValue(DoubleClickCommandProperty); }
            set { SetValue(DoubleClickCommandProperty, value); }
        }

        /// <summary>
        /// Called after the behavior is attached to an AssociatedObject.
        /// </summary>
        /// <remarks>
        /// Override this to hook up functionality to the AssociatedObject.
        /// </remarks>
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.MouseMove += OnMouseMove;
            AssociatedObject.MouseDoubleClick += OnMouseDoubleClick;
            // SelectedItemChanged is the only source that updates SelectedItem.
            AssociatedObject.SelectedItemChanged += OnSelectedItemChanged;
        }

        /// <summary>
        /// Called when the behavior is being detached from its AssociatedObject, but before it has actually occurred.
        /// </summary>
        /// <remarks>
        /// Override this to unhook functionality from the AssociatedObject.
        /// </remarks>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.MouseMove -= OnMouseMove;
            AssociatedObject.MouseDoubleClick -= OnMouseDoubleClick;
            AssociatedObject.SelectedItemChanged -= OnSelectedItemChanged;
        }

        /// <summary>
        /// Executes the double click command.
        /// </summary>
        /// <param name="treeViewItem"></param>
        protected virtual void ExecuteDoubleClickCommand(TreeViewItem treeViewItem)
        {
            // The same DataContext is given to CanExecute and Execute, so the command sees one
            // consistent parameter.
            if (DoubleClickCommand.CanExecute(treeViewItem.DataContext))
            {
                DoubleClickCommand.Execute(treeViewItem.DataContext);
            }
        }

        /// <summary>
        /// Sets the selects the tree view item item.
        /// </summary>
        /// <param name="newValue"></param>
        protected virtual void SelectNewItem(object newValue)
        {
            // Virtual so a derived behavior can filter or convert the item before it is exposed.
            SelectedItem = newValue;
        }

        /// <summary>
        /// Performs the drop drop function.
        /// </summary>
        /// <param name="treeViewItem"></param>
        protected virtual void DoDragDrop(TreeViewItem treeViewItem)
        {
            // DragDrop.DoDragDrop blocks until the drop ends, and only Move is offered.
            DragDrop.DoDragDrop(treeViewItem, treeViewItem.DataContext, DragDropEffects.Move);
        }

        /// <summary>
        /// The is drag enabled property.
        /// </summary>
        public static readonly DependencyProperty IsDragEnabledProperty = DependencyProperty.Register("IsDragEnabled", typeof(bool), typeof(TreeViewItemBehaviors));

        /// <summary>
        /// The selected item property.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(TreeViewItemBehaviors));

        /// <summary>
        /// The double click property.
        /// </summary>
        public static readonly DependencyProperty DoubleClickCommandProperty = DependencyProperty.Register("DoubleClickCommand", typeof(ICommand), typeof(TreeViewItemBehaviors));

        /// <summary>
        /// Trigger the event double click event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // MouseDoubleClick is raised for any button; only a left-button double click runs the
            // command.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var treeviewItem = GetMouseOverTreeViewItem();
                if (treeviewItem == null || DoubleClickCommand == null)
                {
                    return;
                }

                ExecuteDoubleClickCommand(treeviewItem);
            }
        }

        private TreeViewItem GetMouseOverTreeViewItem()
        {
            TreeViewItem retVal = null;
            // An ancestor item also reports IsMouseOver while the pointer is over a descendant, so
            // the result depends on GetChildren's order; the last match wins.
            foreach (var child in AssociatedObject.GetChildren<TreeViewItem>(true))
            {
                if (child.IsMouseOver)
                {
                    retVal = child;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Trigger the event mouse move event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // There is no minimum drag distance, so any move with the left button held starts a
            // drag.
            if (IsDragEnabled && e.LeftButton == MouseButtonState.Pressed)
            {
                var treeviewItem = GetMouseOverTreeViewItem();
                if (treeviewItem != null)
                {
                    DoDragDrop(treeviewItem);
                }
            }
        }

        /// <summary>
        /// Trigger the event selected item changed event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="routedPropertyChangedEventArgs"></param>
        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> routedPropertyChangedEventArgs)
        {
            SelectNewItem(routedPropertyChangedEventArgs.NewValue);
        }
    }
}
