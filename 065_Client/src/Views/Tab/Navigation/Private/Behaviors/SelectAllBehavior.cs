/*
 * Makes Ctrl+A select all items in a navigation list, but only when its view model is in tree
 * mode.
 */
namespace Client.Views.Tab.Navigation.Private.Behaviors;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

public class SelectAllBehavior : BehaviorBase<ItemsControl>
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
        // Modifiers must be exactly Control; adding Shift or Alt ignores the key. The event is not
        // marked handled, so it keeps routing.
        if (e.Key != Key.A || Keyboard.Modifiers != ModifierKeys.Control)
            return;

        if (this.AssociatedObject.DataContext is INavigationViewModel { IsTreeMode: true } vm)
            vm.SelectAll();
    }
}
