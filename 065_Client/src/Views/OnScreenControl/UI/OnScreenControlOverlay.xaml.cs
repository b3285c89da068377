/*
 * Custom control with a bool IsFadedIn dependency property. Its static constructor overrides the
 * default style key, so its appearance comes from a theme style keyed to this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.OnScreenControl.UI;

public class OnScreenControlOverlay : Control
{
    public bool IsFadedIn
    {
        get => (bool)GetValue(IsFadedInProperty);
        set => SetValue(IsFadedInProperty, value);
    }

    public static readonly DependencyProperty IsFadedInProperty =
        DependencyProperty.Register(nameof(IsFadedIn), typeof(bool), typeof(OnScreenControlOverlay));

    static OnScreenControlOverlay()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(OnScreenControlOverlay),
            new FrameworkPropertyMetadata(typeof(OnScreenControlOverlay)));
    }
}
