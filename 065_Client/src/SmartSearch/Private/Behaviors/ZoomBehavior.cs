/*
 * Lets Control plus the mouse wheel change a bindable ZoomFactor on the attached element.
 * Initialize hooks the preview wheel handler and Uninitialize removes it, and each qualifying
 * wheel step scales the factor within 1 to 5.
 */
using Telvonex.UI.Mvvm;
using System;
using System.Windows;
using System.Windows.Input;

namespace Client.SmartSearch.Private.Behaviors
{
    internal class ZoomBehavior : BehaviorBase<FrameworkElement>
    {
        private const double DefaultZoom = 1;
        private const double MaxZoom = 5;

        #region Dependency properties

        private static readonly DependencyProperty ZoomFactorProperty =
            DependencyProperty.Register(
                nameof(ZoomFactor),
                typeof(double),
                typeof(ZoomBehavior),
                new FrameworkPropertyMetadata(DefaultZoom) { DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged });

        #endregion

        public double ZoomFactor
        {
            get { return (double)this.GetValue(ZoomFactorProperty); }
            set { this.SetValue(ZoomFactorProperty, value); }
        }

        protected override void Initialize()
        {
            base.Initialize();
            this.AssociatedObject.PreviewMouseWheel += this.OnPreviewMouseWheel;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            this.AssociatedObject.PreviewMouseWheel -= this.OnPreviewMouseWheel;
        }

        #region Private methods

        private void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Only Control on its own qualifies; Control with Shift or Alt compares unequal and
            // leaves the event unhandled.
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                return;
            }

            e.Handled = true;
            // Each 120 delta units multiply by 1.3. From 1, one notch up gives 1.3, six give about
            // 4.83 and a seventh is capped at 5; a notch down from 1 gives about 0.77, which is
            // raised back to 1.
            this.ZoomFactor = Math.Max(Math.Min(this.ZoomFactor * Math.Pow(1.3D, e.Delta / 120.0), MaxZoom), DefaultZoom);
        }

        #endregion
    }
}
