/*
 * A content control with its own default style key and an IsExpanded dependency property, so its
 * look and expanded state come from a type-keyed style and bindings.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.Tab.Navigation
{
    class SidePanelContentControl : ContentControl
    {
        /// <summary>
        /// Registered without metadata, so the value defaults to false.
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty =
           DependencyProperty.Register("IsExpanded", typeof(bool), typeof(SidePanelContentControl));

        static SidePanelContentControl()
        {
            // Makes WPF look up the default style keyed by this type rather than ContentControl's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SidePanelContentControl),
                new FrameworkPropertyMetadata(typeof(SidePanelContentControl)));
        }

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }
    }
}
