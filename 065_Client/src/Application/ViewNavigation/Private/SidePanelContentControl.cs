/*
 * Declares a content control with a bindable IsExpanded flag and its own default style key, so a
 * theme style keyed by this type supplies its template.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Client.Application.ViewNavigation.Private
{
    internal class SidePanelContentControl : ContentControl
    {
        public static readonly DependencyProperty IsExpandedProperty;

        /// <summary>
        /// Initializes a new instance of the <see cref="SidePanelContentControl"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "This is how custom controls are defined in WPF.")]
        static SidePanelContentControl()
        {
            // No metadata is given, so IsExpanded defaults to false.
            IsExpandedProperty = DependencyProperty.Register("IsExpanded", typeof(bool), typeof(SidePanelContentControl));
            // Overriding the default style key makes WPF look up the implicit style for
            // SidePanelContentControl instead of the one for ContentControl.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SidePanelContentControl), new
                FrameworkPropertyMetadata(typeof(SidePanelContentControl)));
        }

        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

    }
}
