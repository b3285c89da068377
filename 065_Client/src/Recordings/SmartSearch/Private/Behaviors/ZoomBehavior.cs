/*
 * Lets Ctrl plus the mouse wheel change the bound ZoomFactor, scaling it geometrically per wheel
 * step and keeping it between 1 and 5.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Recordings.SmartSearch.Private.Behaviors
{
    internal class ZoomBehavior : BehaviorBase<FrameworkElement>
    {
        public double ZoomFactor
        {
            get => (double)GetValue(ZoomFactorProperty);
            set => SetValue(ZoomFactorProperty, value);
        }

        private static readonly DependencyProperty ZoomFactorProperty = DependencyProperty.Register(
            nameof(ZoomFactor),
            typeof(double),
            typeof(ZoomBehavior),
            new FrameworkPropertyMetadata(1D) { DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

        private const double MinZoom = 1.0, MaxZoom = 5.0;
        private const int Delta = 120;

        protected override void Initialize()
        {
            base.Initialize();

            AssociatedObject.PreviewMouseWheel += OnPreviewMouseWheel;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();

            AssociatedObject.PreviewMouseWheel -= OnPreviewMouseWheel;
        }

        private void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Only Control on its own qualifies; with Ctrl+Shift or no modifier the wheel scrolls
            // as usual.
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                return;
            }

            // Marking the event handled keeps parents from also scrolling on this wheel turn.
            e.Handled = true;

            // Each 120-unit notch multiplies by 1.3. From 1.0, one notch up gives 1.3 and two give
            // 1.69; one notch down gives about 0.77, which is clamped back to 1.
            ZoomFactor = Math.Max(Math.Min(ZoomFactor * Math.Pow(1.3, e.Delta / (double)Delta), MaxZoom), MinZoom);
        }
    }
}
