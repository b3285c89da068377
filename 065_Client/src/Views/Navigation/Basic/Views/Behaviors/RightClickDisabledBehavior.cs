/*
 * Marks every right mouse button press and release on the attached element as handled, in both the
 * preview (tunnelling) and bubbling phases. This keeps ordinary right-click handlers further along
 * the route from running.
 */
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Views.Navigation.Basic.Views.Behaviors
{
    public class RightClickDisabledBehavior : BehaviorBase<FrameworkElement>
    {
        protected override void Initialize()
        {
            base.Initialize();

            AssociatedObject.PreviewMouseRightButtonDown += OnRightButtonDown;
            AssociatedObject.MouseRightButtonDown += OnRightButtonDown;

            // The same handler is reused for the button-up events, because setting Handled is all
            // it does.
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

        private static void OnRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
    }
}
