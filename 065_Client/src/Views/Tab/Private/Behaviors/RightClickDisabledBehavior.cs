/*
 * Swallows right mouse presses and releases on the attached element by marking all four routed
 * events handled: preview and bubbling, down and up. Handlers later in the route that don't ask
 * for handled events never see them.
 */
#nullable enable
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Views.Tab.Private.Behaviors;

public class RightClickDisabledBehavior : BehaviorBase<FrameworkElement>
{
    #region Protected Members

    protected override void Initialize()
    {
        base.Initialize();

        AssociatedObject.PreviewMouseRightButtonDown += OnRightButtonDown;
        AssociatedObject.MouseRightButtonDown += OnRightButtonDown;
        AssociatedObject.PreviewMouseRightButtonUp += OnRightButtonDown;
        AssociatedObject.MouseRightButtonUp += OnRightButtonDown;
    }

    protected override void Uninitialize()
    {
        base.Uninitialize();

        AssociatedObject.PreviewMouseRightButtonDown -= OnRightButtonDown;
        AssociatedObject.MouseRightButtonDown -= OnRightButtonDown;
        AssociatedObject.PreviewMouseRightButtonUp -= OnRightButtonDown;
        AssociatedObject.MouseRightButtonUp -= OnRightButtonDown;
    }

    #endregion

    #region Event Processing

    /// <summary>
    /// Shared by the down and up events despite its name; it only sets Handled.
    /// </summary>
    private static void OnRightButtonDown(object sender, MouseButtonEventArgs e)
    {
        e.Handled = true;
    }

    #endregion
}
