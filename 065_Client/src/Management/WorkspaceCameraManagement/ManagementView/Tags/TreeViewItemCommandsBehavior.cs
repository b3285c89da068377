/*
 * Turns a mouse-button release anywhere inside a TreeView into a call of a bindable command. The
 * handler goes onto the TreeView when the behavior is attached and comes off when it detaches. On
 * each release it walks up the visual tree from the element that was clicked to the nearest
 * TreeViewItem. It passes that item's DataContext and the released button, wrapped in
 * TreeViewItemClickedArgs, to the command when CanExecute allows it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;
using Client.Common.UI.UIHelpers;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.Tags
{
    public class TreeViewItemClickedArgs
    {
        public TreeViewItemClickedArgs(object dataContext, MouseButton mouseButton)
        {
            DataContext = dataContext;
            MouseButton = mouseButton;
        }

        public object DataContext { get; private set; }

        public MouseButton MouseButton { get; private set; }
    }

    /// <summary>
    /// Releases that land outside any TreeViewItem, such as on empty tree space, reach no item and
    /// run no command.
    /// </summary>
    public class TreeViewItemCommandsBehavior : Behavior<TreeView>
    {
        private readonly RoutedEventHandler mouseLeftButtonUpEventHandler;
        /// <summary>
        /// Registered as a dependency property so the command can be bound from XAML.
        /// </summary>
        public static readonly DependencyProperty TreeViewItemMouseUpCommandProperty =
            DependencyProperty.Register(nameof(TreeViewItemMouseUpCommand),
                                        typeof(ICommand),
                                        typeof(TreeViewItemCommandsBehavior));

        public TreeViewItemCommandsBehavior()
        {
            mouseLeftButtonUpEventHandler = new RoutedEventHandler(OnTreeViewItemMouseUp);
        }

        public ICommand TreeViewItemMouseUpCommand
        {
            get { return (ICommand)GetValue(TreeViewItemMouseUpCommandProperty); }
            set { SetValue(TreeViewItemMouseUpCommandProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // Added without handledEventsToo, so releases that a child element already marked
            // handled do not arrive here.
            AssociatedObject.AddHandler(UIElement.MouseLeftButtonUpEvent, mouseLeftButtonUpEventHandler);
        }

        protected override void OnDetaching()
        {
            AssociatedObject.RemoveHandler(UIElement.MouseLeftButtonUpEvent, mouseLeftButtonUpEventHandler);
            base.OnDetaching();
        }

        private void OnTreeViewItemMouseUp(object sender, RoutedEventArgs e)
        {
            // The cast holds because this handler is only registered for MouseLeftButtonUpEvent,
            // whose arguments are MouseButtonEventArgs.
            var arg = (MouseButtonEventArgs)e;
            var source = e.OriginalSource as DependencyObject;
            TreeViewItem item = source.FindVisualParent<TreeViewItem>();
            if (item != null)
            {
                var args = new TreeViewItemClickedArgs(item.DataContext, arg.ChangedButton);
                if (TreeViewItemMouseUpCommand != null && TreeViewItemMouseUpCommand.CanExecute(args))
                {
                    TreeViewItemMouseUpCommand.Execute(args);
                }
            }
        }
    }
}
