/*
 * Gives the area zoom box its own control type, whose default style key points at that type so the
 * default style for this class defines its look.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.Cameras.Private.Modules.Live
{
    /// <summary>
    /// Holds no state or logic; the panel sets its position, size and visibility during a drag.
    /// </summary>
    public class AreaZoomRectangle : Control
    {
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "This is how custom controls are defined in WPF.")]
        static AreaZoomRectangle()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AreaZoomRectangle), new FrameworkPropertyMetadata(typeof(AreaZoomRectangle)));
        }
    }
}
