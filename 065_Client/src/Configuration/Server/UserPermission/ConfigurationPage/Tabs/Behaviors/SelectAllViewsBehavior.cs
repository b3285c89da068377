/*
 * Handles Ctrl+A on an ItemsControl by calling SelectAllViews on its DataContext, but only when
 * that DataContext is a UserPermissionViewsTabViewModel. The key handler is attached in Initialize
 * and removed in Uninitialize. Because the modifiers must equal Control exactly, combinations such
 * as Ctrl+Shift+A are ignored.
 */
namespace Client.Configuration.Server.UserPermission.ConfigurationPage.Tabs.Behaviors
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Telvonex.UI.Mvvm;

    public class SelectAllViewsBehavior : BehaviorBase<ItemsControl>
    {
        protected override void Initialize()
        {
            base.Initialize();
            this.AssociatedObject.KeyDown += this.OnKeyDown;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            this.AssociatedObject.KeyDown -= this.OnKeyDown;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.A && Keyboard.Modifiers == ModifierKeys.Control)
            {
                if (this.AssociatedObject.DataContext is UserPermissionViewsTabViewModel viewModel)
                {
                    viewModel.SelectAllViews();
                }
            }
        }
    }
}
