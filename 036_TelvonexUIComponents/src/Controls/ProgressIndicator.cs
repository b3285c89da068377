/*
 * A templated control with no logic of its own: two dependency properties for its style, a default
 * style key so a theme style is found by this type, no tab stop, and an automation peer that
 * reports a fixed class name and a fallback automation id.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Telvonex.UI.Components.Controls
{
    public class ProgressIndicator : Control
    {
        public static readonly DependencyProperty DotSizeProperty;
        public static readonly DependencyProperty EnableHighFrameRateProperty;

        static ProgressIndicator()
        {
            // The d suffix makes the default a double, as the property type requires. DotSize
            // defaults to 4 and EnableHighFrameRate to false; neither has a change callback, so
            // only the template reacts to them.
            DotSizeProperty = DependencyProperty.Register("DotSize", typeof(double), typeof(ProgressIndicator), new PropertyMetadata(4d));
            EnableHighFrameRateProperty = DependencyProperty.Register("EnableHighFrameRate", typeof(bool), typeof(ProgressIndicator), new PropertyMetadata(false));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ProgressIndicator), new FrameworkPropertyMetadata(typeof(ProgressIndicator)));
            // Keyboard Tab navigation skips the indicator.
            IsTabStopProperty.OverrideMetadata(typeof(ProgressIndicator), new FrameworkPropertyMetadata(false));
        }

        /// <summary>
        /// ProgressIndicator dot size property.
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
            return new ProgressIndicatorAutomationPeer(this);
        }

        private class ProgressIndicatorAutomationPeer : FrameworkElementAutomationPeer
        {
            public ProgressIndicatorAutomationPeer(FrameworkElement owner)
             : base(owner)
            {

            }

            protected override string GetClassNameCore()
            {
                return "ProgressIndicator";
            }

            protected override string GetAutomationIdCore()
            {
                // An AutomationId set on the control wins. A null, empty or whitespace id falls
                // back to "progress_indicator", so indicators left without ids all share that id.
                string automationId = AutomationProperties.GetAutomationId(Owner);
                if (!string.IsNullOrWhiteSpace(automationId))
                {
                    return automationId;
                }

                return "progress_indicator";
            }
        }

        #endregion
    }
}
