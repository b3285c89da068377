/*
 * Look-less WPF control for the inline playback module. It exposes two dependency properties, a
 * double animation value and a mouse-over flag, so a template can bind, style or animate them. The
 * static constructor registers both and redirects the default style key before any instance
 * exists.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Common.UI.Controls.Streaming.Playback.Inline
{
    /// <summary>
    /// Inline playback module view
    /// </summary>
    public class InlinePlaybackModuleView : Control
    {
        /// <summary>
        /// Animation value dependency property.
        /// </summary>
        public static readonly DependencyProperty AnimationValueProperty;

        /// <summary>
        /// Outside mouse over dependency property.
        /// </summary>
        public static readonly DependencyProperty IsOutsideMouseOverProperty;

        static InlinePlaybackModuleView()
        {
            // The default is written as 0.0 because WPF rejects a default value whose type differs
            // from the registered double.
            AnimationValueProperty = DependencyProperty.Register(nameof(AnimationValue), typeof(double), typeof(InlinePlaybackModuleView), new PropertyMetadata(0.0));
            // Defaults to false, so the flag stays off until something sets it.
            IsOutsideMouseOverProperty = DependencyProperty.Register(nameof(IsOutsideMouseOver), typeof(bool), typeof(InlinePlaybackModuleView), new PropertyMetadata(false));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(InlinePlaybackModuleView), new FrameworkPropertyMetadata(typeof(InlinePlaybackModuleView)));
        }

        /// <summary>
        /// Gets or sets animation value.
        /// </summary>
        public double AnimationValue
        {
            get { return (double)GetValue(AnimationValueProperty); }
            set { SetValue(AnimationValueProperty, value); }
        }

        /// <summary>
        /// Wraps its dependency property through GetValue and SetValue, the same way AnimationValue
        /// does, so bindings and styles act on the same stored value.
        /// </summary>
        public bool IsOutsideMouseOver
        {
            get { return (bool)GetValue(IsOutsideMouseOverProperty); }
            set { SetValue(IsOutsideMouseOverProperty, value); }
        }
    }
}
