/*
 * Declares a lookless WPF control whose appearance comes wholly from a default style.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Common.UI.Controls.Streaming;

/// <summary>
/// Provides a smooth video control.
/// </summary>
public class SmoothVideoControl : Control
{
    static SmoothVideoControl()
    {
        // Makes WPF look up the style keyed to this type instead of Control's.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(SmoothVideoControl),
                                                 new FrameworkPropertyMetadata(typeof(SmoothVideoControl)));
    }
}
