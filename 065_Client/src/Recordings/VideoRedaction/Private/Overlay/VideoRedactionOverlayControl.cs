/*
 * Lookless WPF control; its static constructor points the default style key at its own type, so
 * its look comes from the theme style keyed to that type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Recordings.VideoRedaction.Private.Overlay
{
    public class VideoRedactionOverlayControl : Control
    {
        static VideoRedactionOverlayControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(VideoRedactionOverlayControl), new FrameworkPropertyMetadata(typeof(VideoRedactionOverlayControl)));
        }
    }
}
