/*
 * Turns Ctrl+A on an items control into a select-all request on the page view model. The key
 * handler is attached on initialize and detached on uninitialize.
 */
namespace Client.Configuration.Server.UserPermission.ConfigurationPage.Behaviors
{
    using System.Windows.Controls;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;
    public class SelectAllViewsBehavior : BehaviorBase<ItemsControl>
    {
        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.KeyDown += OnKeyDown;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.KeyDown -= OnKeyDown;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // The modifiers must equal Control exactly, so Ctrl+Shift+A is ignored. A data context
            // of any other type makes the keystroke do nothing.
            if (e.Key == Key.A && Keyboard.Modifiers == ModifierKeys.Control
                && this.AssociatedObject.DataContext is UserPermissionPageViewModel viewModel)
            {
                viewModel.SelectAllViews();
            }
        }
    }
}
