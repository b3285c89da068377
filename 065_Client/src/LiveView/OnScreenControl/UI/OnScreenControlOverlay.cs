/*
 * Templated overlay control exposing a bool IsFadedIn dependency property, so styles, triggers and
 * bindings can read and set the fade state. Its look comes from the style keyed by this type.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Client.LiveView.OnScreenControl.UI
{
    public class OnScreenControlOverlay : Control
    {
        public static readonly DependencyProperty IsFadedInProperty;

        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline",
            Justification = "This is how custom controls are defined in WPF.")]
        static OnScreenControlOverlay()
        {
            // Registered without metadata, so the value starts as false and no change callback
            // runs.
            IsFadedInProperty = DependencyProperty.Register("IsFadedIn", typeof(bool), typeof(OnScreenControlOverlay));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(OnScreenControlOverlay),
                new FrameworkPropertyMetadata(typeof(OnScreenControlOverlay)));
        }

        public bool IsFadedIn
        {
            get { return (bool)GetValue(IsFadedInProperty); }
            set { SetValue(IsFadedInProperty, value); }
        }
    }
}
