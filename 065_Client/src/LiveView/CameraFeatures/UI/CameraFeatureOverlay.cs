/*
 * Lookless WPF overlay control with a bool IsFadedIn dependency property that defaults to false,
 * for styles and triggers to bind to.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Client.LiveView.CameraFeatures.UI
{
    public class CameraFeatureOverlay : Control
    {
        public static readonly DependencyProperty IsFadedInProperty;

        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "This is how custom controls are defined in WPF.")]
        static CameraFeatureOverlay()
        {
            // Registered without metadata, so the property uses default(bool), which is false.
            IsFadedInProperty = DependencyProperty.Register("IsFadedIn", typeof(bool), typeof(CameraFeatureOverlay));
            // Sets the default style key to this type, so the control's template comes from a
            // style keyed to CameraFeatureOverlay.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(CameraFeatureOverlay),
                new FrameworkPropertyMetadata(typeof(CameraFeatureOverlay)));
        }

        public bool IsFadedIn
        {
            get { return (bool)GetValue(IsFadedInProperty); }
            set { SetValue(IsFadedInProperty, value); }
        }

    }
}
