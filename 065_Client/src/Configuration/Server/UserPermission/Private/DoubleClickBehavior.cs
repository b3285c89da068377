namespace Client.Configuration.Server.UserPermission.Private
{
    using System.Windows;
    using System.Windows.Controls;
    using Telvonex.UI.Mvvm;
    using Client.Common.UI.UIHelpers;

    /// <summary>
    /// When double left mouse click is done inside trusted identities list, Add identity dialog is called.
    /// When double left mouse click is done on an item inside trusted identities list, Edit identity dialog is called.
    /// </summary>
    public class DoubleClickBehavior : BehaviorBase<ListView>
    {
        /// <summary>
        /// Called after the behavior is attached to an AssociatedObject.
        /// </summary>
        /// <remarks>
        /// Override this to hook up functionality to the AssociatedObject.
        /// </remarks>
        protected override void Initialize()
        {
            base.Initialize();

            // The handler is attached to the whole ListView, so a double-click on empty space also
            // reaches it.
            this.AssociatedObject.MouseDoubleClick += OnMouseDoubleClick;
        }

        /// <summary>
        /// Called when the behavior is being detached from its AssociatedObject, but before it has actually occurred.
        /// </summary>
        /// <remarks>
        /// Override this to unhook functionality from the AssociatedObject.
        /// </remarks>
        protected override void Uninitialize()
        {
            base.Uninitialize();

            // Detaching the handler means the behavior does not keep the view model in use after
            // removal.
            this.AssociatedObject.MouseDoubleClick -= OnMouseDoubleClick;
        }

        /// <summary>
        /// Mouse double click event handler.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void OnMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            UserPermissionViewModel viewModel = this.AssociatedObject.DataContext as UserPermissionViewModel;

            // Only works when the list is bound to a UserPermissionViewModel. Any other data
            // context is ignored.
            if (viewModel == null)
            {
                return;
            }

            // Get parent
            var item = DataBindingHelper.FindParent<ListBoxItem>(e.OriginalSource as DependencyObject);

            // Looks for an enclosing ListBoxItem. A click on a row edits the identity, and a click
            // anywhere else adds one.
            if (item != null)
            {
                // Clicked on an item
                viewModel.EditIdentitiesCommand.Execute(null);
            }
            else
            {
                viewModel.AddIdentitiesCommand.Execute(null);
            }
        }
    }
}
