using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Client.Common.UI.UIHelpers;
using Microsoft.Xaml.Behaviors;

namespace Client.Configuration.Cameras.ViewSettings.Private
{
    /// <summary>
    /// List Box Item Behaviors class that handles mouse double click, mouse down and drag events. 
    /// </summary>
    public class ListBoxItemBehaviors : Behavior<ListBox>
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
            // Handlers are attached to the ListBox, not to each item, so items added later are
            // covered without extra wiring.
            AssociatedObject.MouseMove += OnMouseMove;
            AssociatedObject.MouseDoubleClick += OnMouseDoubleClick;
        }

        /// <summary>
        /// Called when the behavior is being detached from its AssociatedObject, but before it has actually occurred.
        /// </summary>
        /// <remarks>
        /// Override this to unhook functionality from the AssociatedObject.
        /// </remarks>
        protected override void OnDetaching()
        {
            // Unhooking here stops the ListBox from holding this behavior and calling it after
            // detach.
            base.OnDetaching();
            AssociatedObject.MouseMove -= OnMouseMove;
            AssociatedObject.MouseDoubleClick -= OnMouseDoubleClick;
        }

        /// <summary>
        /// Executes the double click command.
        /// </summary>
        /// <param name="listBoxItem"></param>
        protected virtual void ExecuteDoubleClickCommand(ListBoxItem listBoxItem)
        {
            // The same DataContext is given to CanExecute and Execute, so the command sees one
            // consistent parameter.
            if (DoubleClickCommand.CanExecute(listBoxItem.DataContext))
            {
                DoubleClickCommand.Execute(listBoxItem.DataContext);
            }
        }
        
        /// <summary>
        /// Performs the drop drop function.
        /// </summary>
        /// <param name="listBoxItem"></param>
        protected virtual void DoDragDrop(ListBoxItem listBoxItem)
        {
            // DragDrop.DoDragDrop blocks until the drop ends, so no further MouseMove is handled
            // during the drag; only Move is offered.
            DragDrop.DoDragDrop(listBoxItem, listBoxItem.DataContext, DragDropEffects.Move);
        }

        /// <summary>
        /// The is drag enabled property.
        /// </summary>
        public static readonly DependencyProperty IsDragEnabledProperty = DependencyProperty.Register("IsDragEnabled", typeof(bool), typeof(ListBoxItemBehaviors));

        /// <summary>
        /// The double click property.
        /// </summary>
        public static readonly DependencyProperty DoubleClickCommandProperty = DependencyProperty.Register("DoubleClickCommand", typeof(ICommand), typeof(ListBoxItemBehaviors));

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
                var listboxItem = GetMouseOverListBoxItem();
                // A double click over empty space or with no command bound does nothing.
                if (listboxItem == null || DoubleClickCommand == null)
                {
                    return;
                }

                ExecuteDoubleClickCommand(listboxItem);
            }
        }

        private ListBoxItem GetMouseOverListBoxItem()
        {
            ListBoxItem retVal = null;
            // If several items report IsMouseOver, the last one enumerated wins; null means the
            // pointer is over no item.
            foreach (var child in AssociatedObject.GetChildren<ListBoxItem>(true))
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
                var listboxItem = GetMouseOverListBoxItem();
                if (listboxItem != null)
                {
                    DoDragDrop(listboxItem);
                }
            }
        }
    }
}
