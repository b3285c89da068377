/*
 * ToggleButton whose template must contain a Grid named PART_Thumb. When the template is applied,
 * a checked or indeterminate switch gets its thumb placed at Canvas.Left 16, and
 * ShouldAnimateToggle becomes true. An unchecked switch sets the flag false and waits for its
 * first Checked event. That event places the thumb and turns animation on, so the style can skip
 * the animation until then. The automation peer exposes the Toggle pattern while reporting itself
 * as a Button.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Telvonex.UI.Components.Controls
{
    /// <summary>
    /// A two state toggle button.
    /// </summary>
    [TemplatePart(Name = "PART_Thumb", Type = typeof(Grid))]
    public class ToggleSwitch : ToggleButton
    {
        /// <summary>
        /// Registered without metadata, so it defaults to false; the shown code sets it only from
        /// OnApplyTemplate and OnChecked.
        /// </summary>
        public static readonly DependencyProperty ShouldAnimateToggleProperty;

        private Grid thumb;

        static ToggleSwitch()
        {
            ShouldAnimateToggleProperty = DependencyProperty.Register(nameof(ShouldAnimateToggle), typeof(bool), typeof(ToggleSwitch));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ToggleSwitch), new FrameworkPropertyMetadata(typeof(ToggleSwitch)));
        }

        public bool ShouldAnimateToggle
        {
            get { return (bool)GetValue(ShouldAnimateToggleProperty); }
            set { SetValue(ShouldAnimateToggleProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The thumb is the Grid whose Canvas.Left the code moves to show the on position.
            thumb = GetTemplateChild("PART_Thumb") as Grid;

            if (thumb == null)
            {
                // A template without this part cannot be used.
                throw new InvalidOperationException("Failed to apply template for ToggleSwitch.");
            }

            // IsChecked != false is true for both true and null, so an indeterminate switch starts
            // with the thumb in the on position.
            if (IsChecked != false)
            {
                Canvas.SetLeft(thumb, 16);
                ShouldAnimateToggle = true;
            }
            else
            {
                ShouldAnimateToggle = false;
                // It's turned off, set animate to true after it gets checked.
                Checked += OnChecked;
            }
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new ToggleSwitchAutomationPeer(this);
        }

        private void OnChecked(object sender, RoutedEventArgs e)
        {
            // The flag is normally false here, having been set in OnApplyTemplate. The thumb is
            // then moved to the on position directly before animation is enabled.
            if(!ShouldAnimateToggle)
            {
                // For On, Need to restore the left position of thumb back as is styled to off.
                Canvas.SetLeft(thumb, 16);
            }
            
            ShouldAnimateToggle = true;
            // One-shot: after the first check the handler is removed, and the style is left to
            // handle later toggles.
            Checked -= OnChecked;
        }

        #region Automation

        private class ToggleSwitchAutomationPeer : ButtonBaseAutomationPeer, IToggleProvider
        {
            public ToggleSwitchAutomationPeer(ToggleSwitch owner)
                : base(owner)
            {
            }

            public ToggleState ToggleState
            {
                // Read from the owner each time, so it always matches the current IsChecked.
                get { return ConvertToToggleState(((ToggleSwitch)Owner).IsChecked); }
            }

            public override object GetPattern(PatternInterface patternInterface)
            {
                // Only the Toggle pattern is served by this peer; every other pattern request goes
                // to the base peer.
                if (patternInterface != PatternInterface.Toggle)
                {
                    return base.GetPattern(patternInterface);
                }

                return this;
            }

            /// <summary>
            /// A disabled switch throws ElementNotEnabledException. Otherwise OnClick runs, which
            /// in ToggleButton flips IsChecked and raises Click as a mouse click would.
            /// </summary>
            public void Toggle()
            {
                if (!IsEnabled())
                {
                    throw new ElementNotEnabledException();
                }

                ((ToggleSwitch)Owner).OnClick();
            }

            protected override string GetClassNameCore()
            {
                // Reports the class name "Button" and, below, the control type Button, not a
                // toggle-specific type.
                return "Button";
            }

            protected override AutomationControlType GetAutomationControlTypeCore()
            {
                return AutomationControlType.Button;
            }

            /// <summary>
            /// Maps null to Indeterminate, false to Off and true to On.
            /// </summary>
            private static ToggleState ConvertToToggleState(bool? value)
            {
                if (!value.HasValue)
                {
                    return ToggleState.Indeterminate;
                }

                if (!value.Value)
                {
                    return ToggleState.Off;
                }

                return ToggleState.On;
            }
        }
        #endregion
    }
}
