/*
 * Makes a framework element ignore mouse presses, wheel scrolling and key presses by marking their
 * tunnelling preview events as handled. Ordinary handlers on the element and its descendants then
 * never see the matching regular events. The handlers are added when the behavior attaches and
 * removed when it detaches.
 */
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Common.UI.Controls.TimeLine.Private
{
    internal class IgnoreUserInteractionBehavior : BehaviorBase<System.Windows.FrameworkElement>
    {
        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.PreviewMouseDown += OnPreviewMouseDown;
            AssociatedObject.PreviewMouseWheel += PreviewMouseWheel;
            AssociatedObject.PreviewKeyDown += OnPreviewKeyDown;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.PreviewMouseDown -= OnPreviewMouseDown;
            AssociatedObject.PreviewMouseWheel -= PreviewMouseWheel;
            AssociatedObject.PreviewKeyDown -= OnPreviewKeyDown;
        }

        /// <summary>
        /// Marking the preview event handled also stops the bubbling MouseDown from reaching
        /// ordinary handlers.
        /// </summary>
        private static void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private static void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        private static void PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
        }
    }
}
