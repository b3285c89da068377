/*
 * A templated control with two dependency properties for its style, a default style key so a theme
 * style is looked up by this type, no tab stop, and an automation peer with a fixed class name and
 * a fallback automation id.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Telvonex.UI.Components.Controls
{
    public class ProgressRing : Control
    {
        public static readonly DependencyProperty DotSizeProperty;
        public static readonly DependencyProperty EnableHighFrameRateProperty;

        static ProgressRing()
        {
            // DotSize defaults to 6 (the d suffix keeps the default a double). EnableHighFrameRate
            // defaults to false; neither has a callback, so the template alone consumes them.
            DotSizeProperty = DependencyProperty.Register("DotSize", typeof(double), typeof(ProgressRing), new PropertyMetadata(6d));
            EnableHighFrameRateProperty = DependencyProperty.Register("EnableHighFrameRate", typeof(bool), typeof(ProgressRing), new PropertyMetadata(false));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ProgressRing), new FrameworkPropertyMetadata(typeof(ProgressRing)));
            // Keeps the ring out of keyboard Tab navigation.
            IsTabStopProperty.OverrideMetadata(typeof(ProgressRing), new FrameworkPropertyMetadata(false));
        }

        /// <summary>
        /// ProgressRing dot size property.
        /// </summary>
        public double DotSize
        {
            get { return (double)GetValue(DotSizeProperty); }
            set { SetValue(DotSizeProperty, value); }
        }

        /// <summary>
        /// Enable High FrameRate property.
        /// </summary>
        public bool EnableHighFrameRate
        {
            get { return (bool)GetValue(EnableHighFrameRateProperty); }
            set { SetValue(EnableHighFrameRateProperty, value); }
        }

        #region Automation

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new ProgressRingAutomationPeer(this);
        }

        private class ProgressRingAutomationPeer : FrameworkElementAutomationPeer
        {
            public ProgressRingAutomationPeer(FrameworkElement owner)
             : base(owner)
            {

            }

            protected override string GetClassNameCore()
            {
                return "ProgressRing";
            }

            protected override string GetAutomationIdCore()
            {
                // An explicit AutomationId on the control is returned as set. Otherwise
                // "progress_ring" is used, shared by every ring that has no id.
                string automationId = AutomationProperties.GetAutomationId(Owner);
                if (!string.IsNullOrWhiteSpace(automationId))
                {
                    return automationId;
                }

                return "progress_ring";
            }
        }

        #endregion
    }
}
