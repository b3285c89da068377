/*
 * Attached to a TreeView, it turns left-button releases inside its items into calls of a bindable
 * command. It passes the item's data context and the button as TreeViewItemClickedArgs, and
 * executes only when the command's CanExecute allows it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Client.Common.UI.UIHelpers;
using Microsoft.Xaml.Behaviors;

namespace Client.Management.DeviceManagement.List.Tags
{
    public class TreeViewItemCommandsBehavior : Behavior<TreeView>
    {
        public static readonly DependencyProperty TreeViewItemMouseUpCommandProperty = DependencyProperty.Register(
            nameof(TreeViewItemMouseUpCommand),
            typeof(ICommand),
            typeof(TreeViewItemCommandsBehavior));

        /// <summary>
        /// The delegate is created once and kept, so that RemoveHandler in OnDetaching receives the
        /// same handler instance that AddHandler registered.
        /// </summary>
        private readonly RoutedEventHandler mouseLeftButtonUpEventHandler;

        public TreeViewItemCommandsBehavior()
        {
            this.mouseLeftButtonUpEventHandler = this.OnTreeViewItemMouseUp;
        }

        public ICommand? TreeViewItemMouseUpCommand
        {
            get => this.GetValue(TreeViewItemMouseUpCommandProperty) as ICommand;
            set => this.SetValue(TreeViewItemMouseUpCommandProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            // Registered without handledEventsToo, so releases already marked handled by an inner
            // element never reach the command.
            this.AssociatedObject.AddHandler(
                UIElement.MouseLeftButtonUpEvent,
                this.mouseLeftButtonUpEventHandler);
        }

        protected override void OnDetaching()
        {
            this.AssociatedObject.RemoveHandler(
                UIElement.MouseLeftButtonUpEvent,
                this.mouseLeftButtonUpEventHandler);

            base.OnDetaching();
        }

        private void OnTreeViewItemMouseUp(object sender, RoutedEventArgs e)
        {
            // The cast holds because only MouseLeftButtonUpEvent is routed here, which also makes
            // ChangedButton Left.
            MouseButtonEventArgs mouseUpEventArgs = (MouseButtonEventArgs)e;
            TreeViewItem? item = DataBindingHelper.FindVisualParent<TreeViewItem>(e.OriginalSource as DependencyObject);

            // When FindVisualParent finds no TreeViewItem from the original source, nothing is
            // executed.
            if (item != null)
            {
                TreeViewItemClickedArgs commandParameter = new TreeViewItemClickedArgs(item.DataContext, mouseUpEventArgs.ChangedButton);
                if (this.TreeViewItemMouseUpCommand != null && this.TreeViewItemMouseUpCommand.CanExecute(commandParameter))
                {
                    this.TreeViewItemMouseUpCommand.Execute(commandParameter);
                }
            }
        }
    }
}
